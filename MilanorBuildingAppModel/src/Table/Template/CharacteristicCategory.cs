/*
 * Template characteristic category in TemplateCharacteristicCategory, with a label, an Active flag
 * and an Index for its position.
 */
using Milanor.Building.Common.Model.Template;
using SQLite;

namespace Milanor.Building.App.Model.Table.Template
{
    [Table("TemplateCharacteristicCategory")]
    public class CharacteristicCategory : AServerEntity, ICharacteristicCategory
    {
        public CharacteristicCategory() : base() { }
        
        public string Label { get; set; }

        public bool Active { get; set; }

        public int Index { get; set; }
    }
}
