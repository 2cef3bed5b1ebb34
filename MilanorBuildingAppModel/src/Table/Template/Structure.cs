/*
 * Template structure in TemplateStructure, with a structure type, a label, a reference text and an
 * Active flag.
 */
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model.Template;
using SQLite;

namespace Milanor.Building.App.Model.Table.Template
{
    [Table("TemplateStructure")]
    public class Structure : AServerEntity, IStructure
    {
        public Structure() : base() { }

        public StructureType Type { get; set; }

        public string Label { get; set; }

        public string Reference { get; set; }

        public bool Active { get; set; }
    }
}
