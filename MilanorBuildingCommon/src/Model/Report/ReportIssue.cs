/*
 * Plain issue record implementing IIssue for reports. It holds links to the structure, inspection,
 * checkpoint and template node, the classification, location, cost and status, dates for
 * observation, resolution and snoozing, and sync fields such as Version, Guid and the client
 * timestamps.
 */
using System;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Model.Report
{
    public class ReportIssue : IIssue
    {
        public int? StructureId { get; set; }

        public int? InspectionCheckPointId { get; set; }

        public int? TemplateCheckPointId { get; set; }

        public int? InspectionId { get; set; }

        public int? BuildingStructureId { get; set; }

        public int? SiteStructureId { get; set; }

        public int? ElementStructureId { get; set; }

        public int? TemplateChecklistNodeId { get; set; }

        /// <summary>
        /// Category and Status are not nullable, so an unset value is the enum's zero member rather
        /// than null.
        /// </summary>
        public IssueCategoryType Category { get; set; }

        public IssueType? Type { get; set; }

        public IssueSubType? SubType { get; set; }

        public string Location { get; set; }

        public decimal? Cost { get; set; }

        public IssueStatus Status { get; set; }

        /// <summary>
        /// Unlike the other dates, ObservationDate is not nullable and defaults to
        /// DateTime.MinValue when unset.
        /// </summary>
        public DateTime ObservationDate { get; set; }

        public DateTime? ResolvedOn { get; set; }

        public int? ResolvedBy { get; set; }

        public string Description { get; set; }

        public int? Id { get; set; }

        public DateTime? ClientCreatedOn { get; set; }

        public DateTime? ClientModifiedOn { get; set; }

        public int Version { get; set; }

        public int? CreatedBy { get; set; }

        public int? ModifiedBy { get; set; }

        public bool IsDeleted { get; set; }

        public string Title { get; set; }

        public DateTime? SnoozedUntil { get; set; }

        public Guid? Guid { get; set; }

        public Milanor.Common.Enums.UrgencyType? Urgency { get; set; }
    }
}
