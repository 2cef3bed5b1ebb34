/*
 * Turns an inspection report, for a chosen ReportType, or an issues report into an HTML string.
 */
using Milanor.Building.Common.Model.Report;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.ReportGenerator {
	public interface IReportHtmlGenerator {
		string GenerateReportHtml(InspectionReport inspectionReport, ReportType reportType);
		string GenerateIssueReportHtml(IssuesReport issuesReport);
	}
}
