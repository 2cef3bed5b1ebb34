/*
 * Node of a template checklist in TemplateChecklistNode; ParentId refers back to this same table,
 * so nodes nest into a tree. A node also has an optional type, a comment, and optional root and
 * location structure ids.
 */
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model.Template;
using System;
using Milanor.Building.Common.Rules.Business;
using SQLite;

namespace Milanor.Building.App.Model.Table.Template
{
    [Table("TemplateChecklistNode")]
    public class ChecklistNode : AServerEntity, IChecklistNode
    {
        public ChecklistNode() : base() { }

        public string Label { get; set; }

        public int? RootStructureId { get; set; }

        public int Index { get; set; }

        public int? LocationStructureId { get; set; }

        [ForeignKey(typeof(ChecklistNode))]
        public int? ParentId { get; set; }

        public TemplateChecklistNodeType? Type { get; set; }

        public string Comment { get; set; }
    }
}
