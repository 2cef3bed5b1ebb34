/*
 * Issue recorded against structures and also carrying a Guid. Optional ids link it to the
 * inspection and checkpoint, the template checkpoint and checklist node, and separate building,
 * site and element structures. Category, status and observation date are required, while type,
 * subtype and urgency are optional. It also tracks cost, resolution time and resolver, a title and
 * a snooze date.
 */
using System;
using Milanor.Building.Common.Enums;
using Milanor.Common.Enums;

namespace Milanor.Building.Common.Model
{
  public interface IIssue : IClientServerEntity, IGuidEntity
  {
    int? StructureId { get; set; }
    int? InspectionCheckPointId { get; set; }
    int? TemplateCheckPointId { get; set; }
    int? InspectionId { get; set; }
    int? BuildingStructureId { get; set; }
    int? SiteStructureId { get; set; }
    int? ElementStructureId { get; set; }
    int? TemplateChecklistNodeId { get; set; }

    IssueCategoryType Category { get; set; }
    IssueType? Type { get; set; }
    IssueSubType? SubType { get; set; }
    string Description { get; set; }
    decimal? Cost { get; set; }
    IssueStatus Status { get; set; }
    DateTime ObservationDate { get; set; }
    DateTime? ResolvedOn { get; set; }
    int? ResolvedBy { get; set; }
    string Title { get; set; }
    DateTime? SnoozedUntil { get; set; }

    UrgencyType? Urgency { get; set; }
  }
}
