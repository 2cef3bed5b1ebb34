/*
 * Attaches a media item to a checklist node together with its file name and an Index for its
 * position; MultimediumId carries no ForeignKey attribute.
 */
using Milanor.Building.Common.Model.Template;
using SQLite;

namespace Milanor.Building.App.Model.Table.Template
{
    [Table("TemplateChecklistNodeMultimedium")]
    public class ChecklistNodeMultimedium : AServerEntity, IChecklistNodeMultimedium
    {
        public ChecklistNodeMultimedium() : base() { }  

        [ForeignKey(typeof(ChecklistNode))]
        public int TemplateChecklistNodeId { get; set; }

        public int MultimediumId { get; set; }

        public int Index { get; set; }

        public string FileName { get; set; }
    }
}
