/*
 * Stores one issue with title, description, cost, status, urgency, observation, resolution and
 * snooze dates. It links optionally to a structure, an inspection, a check point, a template node,
 * and building, site and element structures. Category defaults to Inspection on construction.
 */
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Common.Enums;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table
{
    public class Issue : AClientServerEntity, IIssue
    {
        /// <summary>
        /// SQLite-net calls this parameterless constructor when materialising rows and then
        /// overwrites Category from the column, so the default only affects newly created objects.
        /// </summary>
        public Issue()
        {
            Category = IssueCategoryType.Inspection;
        }

        [ForeignKey(typeof(Structure))]
        public int? StructureId { get; set; }

        [ForeignKey(typeof(InspectionCheckPoint))]
        public int? InspectionCheckPointId { get; set; }

        [ForeignKey(typeof(CheckPoint))]
        public int? TemplateCheckPointId { get; set; }

        [ForeignKey(typeof(Inspection))]
        public int? InspectionId { get; set; }

        [ForeignKey(typeof(Structure))]
        public int? BuildingStructureId { get; set; }

        [ForeignKey(typeof(Structure))]
        public int? SiteStructureId { get; set; }

        [ForeignKey(typeof(Structure))]
        public int? ElementStructureId { get; set; }

        [ForeignKey(typeof(ChecklistNode))]
        public int? TemplateChecklistNodeId { get; set; }

        public Guid? Guid { get; set; }
        
        public IssueCategoryType Category { get; set; }

        /// <summary>
        /// Type and SubType stay mapped as columns but are obsolete, so any use of them triggers a
        /// compiler warning.
        /// </summary>
        [Obsolete("removed in latest version of issue redesign 29-06-21")]
        public IssueType? Type { get; set; }

        [Obsolete("removed in latest version of issue redesign 29-06-21")]
        public IssueSubType? SubType { get; set; }
        
        public string Description { get; set; }

        public decimal? Cost { get; set; }
        
        public IssueStatus Status { get; set; }

        /// <summary>
        /// Non-nullable, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime ObservationDate { get; set; }

        public DateTime? ResolvedOn { get; set; }

        /// <summary>
        /// A bare int with no foreign key attribute, unlike the other id links in this class.
        /// </summary>
        public int? ResolvedBy { get; set; }

        public string Title { get; set; }
        
        public DateTime? SnoozedUntil { get; set; }

        public UrgencyType? Urgency { get; set; }
    }
}
