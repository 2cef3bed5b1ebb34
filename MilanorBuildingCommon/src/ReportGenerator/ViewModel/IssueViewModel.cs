/*
 * Pairs one detailed issue with a flag for showing its full location.
 */
using Milanor.Building.Common.Model.Report;

namespace Milanor.Building.Common.ReportGenerator.ViewModel
{
    public class IssueViewModel
    {
        public ReportDetailedIssue Issue { get; set; }
        public bool ShowFullLocation { get; set; }
    }
}
