/*
 * Join row placing a template check point under a checklist node, with a mandatory flag, an
 * optional comment and an Index for its position, which may be null.
 */
using Milanor.Building.Common.Model.Template;
using SQLite;

namespace Milanor.Building.App.Model.Table.Template
{
    [Table("TemplateChecklistNodeCheckPoint")]
    public class ChecklistNodeCheckPoint : AServerEntity, IChecklistNodeCheckPoint
    {
        public ChecklistNodeCheckPoint() : base() { }
        
        [ForeignKey(typeof(ChecklistNode))]
        public int TemplateChecklistNodeId { get; set; }

        [ForeignKey(typeof(CheckPoint))]
        public int TemplateCheckPointId { get; set; }
        
        public bool Mandatory { get; set; }

        public int? Index { get; set; }

        public string Comment { get; set; }
    }
}
