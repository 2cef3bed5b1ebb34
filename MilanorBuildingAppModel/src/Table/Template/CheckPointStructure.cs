/*
 * Join row placing a template check point under a template structure; Index holds its position
 * among that structure's check points.
 */
using Milanor.Building.Common.Model.Template;
using SQLite;

namespace Milanor.Building.App.Model.Table.Template
{
    [Table("TemplateCheckPointStructure")]
    public class CheckPointStructure : AServerEntity, ICheckPointStructure
    {
        public CheckPointStructure() : base() { }

        [ForeignKey(typeof(Structure))]
        public int TemplateStructureId { get; set; }

        [ForeignKey(typeof(CheckPoint))]
        public int TemplateCheckPointId { get; set; }

        public int Index { get; set; }
    }
}
