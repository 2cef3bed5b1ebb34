/*
 * Template issue observation: a labelled entry with an optional issue category and type, optional
 * check point or structure reference, an owning business id that may be null, and an Index for its
 * position.
 */
using System;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model.Template;
using SQLite;

namespace Milanor.Building.App.Model.Table.Template
{
    [Table("TemplateIssueObservation")]
    public class IssueObservation : AServerEntity, ITemplateIssueObservation
    {
        public IssueCategoryType? IssueCategory { get; set; }

        public IssueType? IssueType { get; set; }

        public string Label { get; set; }

        [ForeignKey(typeof(CheckPoint))]
        public int? TemplateCheckPointId { get; set; }

        [ForeignKey(typeof(Structure))]
        public int? TemplateStructureId { get; set; }

        public int Index { get; set; }

        public int? BusinessId { get; set; }
        
        /// <summary>
        /// Unlike ChecklistVisibility, Modified here is not nullable, so it always holds a value.
        /// </summary>
        public DateTime Created { get; set; }

        public DateTime Modified { get; set; }
    }
}
