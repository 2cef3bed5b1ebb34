/*
 * Adds a creator name and an issue list to a report action; the constructor creates the list
 * empty.
 */
using System.Collections.Generic;

namespace Milanor.Building.Common.Model.Report;

public class ReportDetailedAction : ReportAction
{
    public ReportDetailedAction()
    {
        Issues = new List<ReportIssue>();
    }
    public List<ReportIssue> Issues { get; set; }
    public string CreatorName { get; set; }
}
