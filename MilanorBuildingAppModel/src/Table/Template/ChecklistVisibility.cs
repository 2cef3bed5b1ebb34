/*
 * Records whether a checklist root node is visible for a given business and root structure;
 * Created is required, and Modified stays null until set.
 */
using Milanor.Building.Common.Model.Template;
using System;
using SQLite;

namespace Milanor.Building.App.Model.Table.Template
{
    [Table("TemplateChecklistVisibility")]
    public class ChecklistVisibility : AServerEntity, IChecklistVisibility
    {
        public ChecklistVisibility() : base() { }

        public int BusinessId { get; set; }

        public int RootStructureId { get; set; }

        public int TemplateChecklistRootNodeId { get; set; }

        public bool IsVisible { get; set; }

        public DateTime Created { get; set; }

        public DateTime? Modified { get; set; }
    }
}
