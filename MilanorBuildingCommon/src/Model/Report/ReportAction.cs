/*
 * Carries report data for one action and implements IAction. It holds the type, status, urgency,
 * instructions, feedback, intervention team name and id, due and scheduled times, priorities, and
 * fields for creation, modification, version and deletion.
 */
using System;
using Milanor.Building.Common.Model.Maintenance;
using Milanor.Common.Enums;

namespace Milanor.Building.Common.Model.Report;

public class ReportAction : IAction
{
    public string? InterventionTeam { get; set; }
    /// <summary>
    /// StateOfBuildingReport counts an action as assigned only when this has a value.
    /// </summary>
    public Guid? InterventionTeamId { get; set; }
    public ActionType Type { get; set; }
    public ActionStatusType Status { get; set; }
    public UrgencyType? Urgency { get; set; }
    public string? Instructions { get; set; }
    public string? Feedback { get; set; }
    public DateTimeOffset? DueDate { get; set; }
    public int Priority { get; set; }
    public int? InterventionTeamPriority { get; set; }
    public DateTimeOffset? ScheduledOn { get; set; }
    public Guid? Id { get; set; }
    public DateTimeOffset? CreatedOn { get; set; }
    public DateTimeOffset? ModifiedOn { get; set; }
    public int Version { get; set; }
    public int? CreatedBy { get; set; }
    public int? ModifiedBy { get; set; }
    public bool IsDeleted { get; set; }
}
