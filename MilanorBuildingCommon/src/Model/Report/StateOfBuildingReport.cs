/*
 * Holds a building state report. It combines data set by the caller (structure id, metrics,
 * contacts, inspections, checkpoints) with detailed issues and actions, from which every summary
 * property is recomputed on each read. Issue summaries group DetailedIssues by category and count
 * those with the wanted status. Action summaries group DetailedActions by type and count those
 * whose status is in a given set, and assigned actions must also have an intervention team id. The
 * count properties sum those dictionaries, so each read repeats the grouping, and DetailedIssues
 * and DetailedActions must be set before any summary is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.Common.Enums;
using Milanor.Common.Enums;

namespace Milanor.Building.Common.Model.Report;

public class StateOfBuildingReport : BaseReport
{
    // Static content
    public int BuildingStructureId { get; }
    public ReportBuildingMetrics Metrics { get; set; }
    public List<ReportBuildingContact> Contacts { get; set; }
    public List<ReportBuildingInspection> Inspections { get; set; }
    public List<ReportBuildingNegativeCheckpoint> NegativeCheckpoints { get; set; }
    
    // Dynamic content
    public IEnumerable<ReportDetailedIssue> DetailedIssues { get; set; }
    public IEnumerable<ReportDetailedAction> DetailedActions { get; set; }
    public Dictionary<IssueCategoryType, int> OpenedIssues => GetIssuesByStatusAndCategory(IssueStatus.Opened);
    public Dictionary<IssueCategoryType, int> SnoozedIssues => GetIssuesByStatusAndCategory(IssueStatus.Snoozed);
    public Dictionary<ActionType, int>? OpenedActions => GetActionsByStatusAndType(new [] { ActionStatusType.Open });
    /// <summary>
    /// Open actions are included here when they have an intervention team id, so such an action
    /// appears in both OpenedActions and AssignedActions.
    /// </summary>
    public Dictionary<ActionType, int>? AssignedActions => GetActionsByStatusAndType(new [] { ActionStatusType.Assigned, ActionStatusType.Open }, 
        predicate: a => a.InterventionTeamId.HasValue);
    public Dictionary<ActionType, int>? ExecutingActions => GetActionsByStatusAndType(new [] { ActionStatusType.InProgress, ActionStatusType.Paused });
    public int OpenedIssuesCount => OpenedIssues?.Values.Sum() ?? 0;
    public int SnoozedIssueCount => SnoozedIssues?.Values.Sum() ?? 0;
    public int OpenedActionsCount => OpenedActions?.Values.Sum() ?? 0;
    public int AssignedActionsCount => AssignedActions?.Values.Sum() ?? 0;
    public int ExecutingActionsCount => ExecutingActions?.Values.Sum() ?? 0;

    public IEnumerable<ReportDetailedAction> GetNotCompletedDetailedActions()
    {
        return DetailedActions.Where(x =>
            x.Status != ActionStatusType.Completed &&
            x.Status != ActionStatusType.CompletedWithIssue &&
            x.Status != ActionStatusType.CompletedUncertifiedByTenant &&
            x.Status != ActionStatusType.Cancelled
        );
    }
    
    public IEnumerable<ReportDetailedIssue> GetOpenDetailedIssues()
    {
        return DetailedIssues.Where(x => x.Status == IssueStatus.Opened || x.Status == IssueStatus.Snoozed);
    }

    public Dictionary<IssueCategoryType, int> GetIssuesByStatusAndCategory(params IssueStatus[] status)
    {
        // Every category present in DetailedIssues gets an entry, with 0 when none of its issues
        // has a matching status. Example: two Opened and one Snoozed issue in one category give 2
        // in OpenedIssues and 1 in SnoozedIssues.
        return DetailedIssues
            .GroupBy(i => i.Category, 
                (key, issues) => new { Category = key, Issues = issues.Where(x => status.Contains(x.Status)).ToList()})
            .ToDictionary(group => group.Category, group => group.Issues.Count);
    }

    private Dictionary<ActionType, int>? GetActionsByStatusAndType(ActionStatusType[] status, Func<ReportAction, bool>? predicate = null)
    {
        // The status filter runs first, then the optional predicate; every type present still maps
        // to a count, possibly 0.
        return DetailedActions
            .GroupBy(a => a.Type,
                (key, actions) => new { Type = key, Actions = FilterActions(FilterActions(actions, 
                    x => status.Contains(x.Status)),
                    predicate).ToList() } )
            .ToDictionary(group => group.Type, group => group.Actions.Count);
    }

    private IEnumerable<ReportAction> FilterActions(IEnumerable<ReportAction> actions, Func<ReportAction, bool>? predicate)
    {
        if (predicate == null) return actions;
        return actions.Where(predicate);
    }
    
    public StateOfBuildingReport(int buildingStructureId, string reportName)
    {
        BuildingStructureId = buildingStructureId;
        ReportName = reportName;
    }
}
