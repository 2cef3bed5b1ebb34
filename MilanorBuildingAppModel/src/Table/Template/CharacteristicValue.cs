/*
 * A selectable value of a template characteristic, with a label, an Active flag, an Index for its
 * position and IsOther to mark an alternative choice.
 */
using Milanor.Building.Common.Model.Template;
using SQLite;

namespace Milanor.Building.App.Model.Table.Template
{
    [Table("TemplateCharacteristicValue")]
    public class CharacteristicValue : AServerEntity, ICharacteristicValue
    {
        public CharacteristicValue() : base() { }
        
        public string Label { get; set; }

        public bool Active { get; set; }

        [ForeignKey(typeof(Characteristic))]
        public int TemplateCharacteristicId { get; set; }

        public int Index { get; set; }

        public bool IsOther { get; set; }
    }
}
