/*
 * Template characteristic in TemplateCharacteristic: a label and an Active flag, referenced by
 * links, values and structure characteristics.
 */
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model.Template;
using SQLite;

namespace Milanor.Building.App.Model.Table.Template
{
    [Table("TemplateCharacteristic")]
    public class Characteristic : AServerEntity, ICharacteristic
    {
        public Characteristic() : base() { }

        public string Label { get; set; }

        public bool Active { get; set; }
    }
}
