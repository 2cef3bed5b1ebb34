/*
 * Produces three outputs for an inspection: a self-contained HTML report, the PDF string the
 * inspection service returns, and a download file name. LoadAsHtml fetches the report model once
 * and hands that same model to several Razor templates. It then joins their output in a fixed
 * order inside a minimal html document. The three methods share no mutable state beyond the
 * injected services, so they can be called in any order. Each method sends any failure through the
 * base class's HandleException and throws the exception it returns.
 */
using System;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.ReportGenerator;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.ViewModel
{
    /// <summary>
    /// View model behind the report preview; the inspection and building services serve the PDF and
    /// file-name lookups, the report service serves the HTML path.
    /// </summary>
    public class InspectionReportPreviewViewModel : BaseViewModel
    {
        private readonly IInspectionReportService _inspectionReportService;
        private readonly IInspectionService _inspectionService;
        private readonly IBuildingService _buildingService;

        public InspectionReportPreviewViewModel(IInspectionReportService inspectionReportService, IErrorService errorService, IReadOnlyUserStoreService userStoreService, IInspectionService inspectionService, IBuildingService buildingService) : base(errorService, userStoreService)
        {
            _inspectionReportService = inspectionReportService;
            _inspectionService = inspectionService;
            _buildingService = buildingService;
        }

        public async Task<string> LoadAsHtml(int inspectionId, ReportType reportType, bool includeIssuesAppendix)
        {
            try
            {
                // The pieces start empty because the rendering lambda assigns them through closure
                // capture, and they are read only after the awaited task finishes.
                string coverPageAsHtml = "";
                string tocPageAsHtml = "";
                string inspectionReportHtml = "";
                string styleHtml = "";
                string issueIcons = "";
                string footerAsHtml = "";

                // ConfigureAwait(false) lets the rest run on any thread; nothing after this point
                // touches UI-bound state, only strings.
                var inspectionReport = await _inspectionReportService.GetInspectionReport(inspectionId, true, includeIssuesAppendix).ConfigureAwait(false);

                // All template rendering runs on the thread pool and shares the single report
                // model fetched above.
                await Task.Run(() =>
                {
                    var coverPageRazorTemplate = new CoverPageRazorTemplate { Model = inspectionReport };
                    coverPageAsHtml = coverPageRazorTemplate.GenerateString();

                    var tocPageRazorTemplate = new TableOfContentsRazorTemplate { Model = inspectionReport };
                    tocPageAsHtml = tocPageRazorTemplate.GenerateString();

                    styleHtml = new StyleRazorTemplate() { Model = inspectionReport }.GenerateString();
                    // The icons template is the only one rendered without the report model.
                    issueIcons = new IssueIcons().GenerateString();
                    footerAsHtml = new FooterRazorTemplate() { Model = inspectionReport }.GenerateString();

                    // Only the report body depends on reportType; style, icons, cover, table of
                    // contents and footer are rendered for every type.
                    switch (reportType)
                    {
                        case ReportType.Full:
                            var inspectionFullReportRazorTemplate = new InspectionFullReportRazorTemplate { Model = inspectionReport };
                            inspectionReportHtml = inspectionFullReportRazorTemplate.GenerateString();
                            break;
                        case ReportType.Compact:
                            var inspectionCompactReportRazorTemplate = new InspectionCompactReportRazorTemplate { Model = inspectionReport };
                            inspectionReportHtml = inspectionCompactReportRazorTemplate.GenerateString();
                            break;
                        case ReportType.Issues:
                            var inspectionIssuesReportRazorTemplate = new InspectionIssuesReportRazorTemplate { Model = inspectionReport };
                            inspectionReportHtml = inspectionIssuesReportRazorTemplate.GenerateString();
                            break;
                        case ReportType.Meters:
                            var inspectionMetersReportRazorTemplate = new InspectionMetersReportRazorTemplate { Model = inspectionReport };
                            inspectionReportHtml = inspectionMetersReportRazorTemplate.GenerateString();
                            break;
                        case ReportType.Intake:
                            var inspectionIntakeReportRazorTemplate = new InspectionIntakeReportRazorTemplate { Model = inspectionReport };
                            inspectionReportHtml = inspectionIntakeReportRazorTemplate.GenerateString();
                            break;
                        // An unlisted enum value throws inside the task, resurfaces at the await
                        // and reaches the same catch as other failures.
                        default:
                            throw new ArgumentOutOfRangeException(nameof(reportType), reportType, null);
                    }
                });

                // The order is fixed: style, icons, cover, table of contents, body, footer. The
                // explicit UTF-8 meta tag sets the page encoding.
                return "<html><head><meta charset=\"UTF-8\"></head><body>" + styleHtml + issueIcons + coverPageAsHtml + tocPageAsHtml + inspectionReportHtml + footerAsHtml + "</body></html>";
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed loading inspectionReport for inspectionId:'{inspectionId}'");
            }
        }

        public async Task<string> LoadAsPdf(int inspectionId, ReportType reportType)
        {
            try
            {
                // The result is whatever string GetInspectionPdfUrl returns; the synchronous
                // service call is wrapped in Task.Run so the caller is not blocked.
                var pdf = "";
                await Task.Run(() =>
                {
                    pdf = _inspectionService.GetInspectionPdfUrl(inspectionId, reportType);
                });                
                return pdf;
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed loading inspectionReport for inspectionId:'{inspectionId}'");
            }
        }

        public async Task<string> GetFileName(int inspectionId)
        {
            try
            {
                var fileName = "";
                await Task.Run(() =>
                {
                    // The inspection's RootStructureId is the key used to fetch the building whose
                    // address goes into the name.
                    var inspection = _inspectionService.Get(inspectionId, false);
                    var building = _buildingService.Get(inspection.RootStructureId);
                    // The date uses the current culture's short date pattern, and every "/" in it
                    // or in the address becomes "-", keeping the name free of path separators. A
                    // null Address renders as nothing after " - ".
                    fileName = $"{inspection.ExecutedOn:d} {inspection.Type.GetTranslation()} - {building.Address?.ResidenceOrAddress()}".Replace("/", "-");
                });
                return fileName;
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed loading file name for inspectionId:'{inspectionId}'");
            }
        }
    }
}
