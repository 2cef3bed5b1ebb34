/*
 * Edge between two template structures; both keys point at the Structure table as parent and
 * child, so the links form a hierarchy, and Index holds the child's position.
 */
using Milanor.Building.Common.Model.Template;
using SQLite;

namespace Milanor.Building.App.Model.Table.Template
{
    [Table("TemplateStructureLink")]
    public class StructureLink : AServerEntity, IStructureLink
    {
        public StructureLink() : base () { }

        [ForeignKey(typeof(Structure))]
        public int TemplateParentStructureId { get; set; }

        [ForeignKey(typeof(Structure))]
        public int TemplateChildStructureId { get; set; }

        public int Index { get; set; }
    }
}
