/*
 * Builds one complete HTML document for a report by rendering separate Razor templates to strings
 * and joining them. Each template gets the report as its Model and produces its markup through
 * GenerateString. The two public methods differ only in which sections they include and which
 * template renders the body. The joined order fixes the document layout: styles, icons, cover
 * page, then the report content.
 */
using Milanor.Building.Common.ReportGenerator;
using Milanor.Building.Common.ReportGenerator.ViewModel;
using Milanor.Building.Common.Enums;
using System;

namespace Milanor.Building.Common.ReportGenerator
{
    using Milanor.Building.Common.Model.Report;
    using System;
    using System.CodeDom.Compiler;
    using Milanor.Building.Common.ReportGenerator.ViewModel;

    public class ReportHtmlGenerator : Milanor.Building.Common.ReportGenerator.IReportHtmlGenerator
    {
        /// <summary>
        /// The shared sections render first and the switch then picks one body template from
        /// reportType. The result is joined in a fixed order: styles, icons, cover page, table of
        /// contents, body, footer.
        /// </summary>
        public string GenerateReportHtml(Milanor.Building.Common.Model.Report.InspectionReport inspectionReport, Enums.ReportType reportType)
        {
            var coverPage = new CoverPageRazorTemplate()
            {
                Model = inspectionReport
            };
            var coverPageHtml = coverPage.GenerateString();

            var tableOfContents = new TableOfContentsRazorTemplate() { Model = inspectionReport };
            var tocHtml = tableOfContents.GenerateString();

            var styleModel = new StyleRazorTemplate() { Model = inspectionReport };
            var stylesHtml = styleModel.GenerateString();


            var icons = new IssueIcons();
            var iconsHtml = icons.GenerateString();

            var footerModel = new FooterRazorTemplate() { Model = inspectionReport };
            var footerHtml = footerModel.GenerateString();

            string reportHtml;
            // For example, ReportType.CompactReport selects InspectionCompactReportRazorTemplate.
            // Any value without a case throws ArgumentOutOfRangeException after the shared
            // sections have already been rendered, and no HTML is returned.
            switch (reportType)
            {
                case ReportType.FullReport:
                    var reportModel = new InspectionFullReportRazorTemplate() { Model = inspectionReport };
                    reportHtml = reportModel.GenerateString();
                    break;
                case ReportType.CompactReport:
                    var compactReportModel = new InspectionCompactReportRazorTemplate() { Model = inspectionReport };
                    reportHtml = compactReportModel.GenerateString();
                    break;
                case ReportType.IssuesReport:
                    var issuesReportModel = new InspectionIssuesReportRazorTemplate() { Model = inspectionReport };
                    reportHtml = issuesReportModel.GenerateString();
                    break;
                case ReportType.MetersReport:
                    var metersReportModel = new InspectionMetersReportRazorTemplate() { Model = inspectionReport };
                    reportHtml = metersReportModel.GenerateString();
                    break;
                case ReportType.IntakeReport:
                    var intakeReportModel = new InspectionIntakeReportRazorTemplate() { Model = inspectionReport };
                    reportHtml = intakeReportModel.GenerateString();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(reportType), reportType, null);
            }

            // The meta tag declares UTF-8 for the whole string, and styles and icons come before
            // every visible section.
            var fullHtml = "<html><head><meta charset=\"UTF-8\"></head><body>" + stylesHtml + iconsHtml + coverPageHtml + tocHtml + reportHtml + footerHtml + "</body></html>";
            return fullHtml;
        }

		/// <summary>
		/// Builds the issues-only variant. It has the same wrapper but no table of contents or
		/// footer, and its body lists every issue in Model.Issues with its full location shown.
		/// </summary>
		public string GenerateIssueReportHtml(Milanor.Building.Common.Model.Report.IssuesReport issuesReport)
		{
			var styleModel = new StyleRazorTemplate() { Model = issuesReport };
			var stylesHtml = styleModel.GenerateString();

			var coverPage = new CoverPageRazorTemplate()
			{
				Model = issuesReport
			};
			var coverPageHtml = coverPage.GenerateString();

			var icons = new IssueIcons();
			var iconsHtml = icons.GenerateString();

			var issuesReportModel = new IssuesReportRazorTemplate() { Model = issuesReport };
			var reportHtml = issuesReportModel.GenerateString();
			
			// The order matches GenerateReportHtml with the missing sections left out, so a page
			// from either method has the same layout at the top.
			var fullHtml = "<html><head><meta charset=\"UTF-8\"></head><body>" + stylesHtml + iconsHtml + coverPageHtml + reportHtml + "</body></html>";
			return fullHtml;
		}
    }
}
#pragma warning restore 1591
