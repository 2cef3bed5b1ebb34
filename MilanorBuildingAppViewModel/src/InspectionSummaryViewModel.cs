/*
 * Loads an inspection's report and exposes its issues grouped by structure for a summary screen,
 * and can later ask the inspection service for mandatory checkpoints that are still empty. Load
 * must run first, because it stores the inspection id that the checkpoint query reads. Failures in
 * both paths are passed through HandleException, and its result is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Translations;
using Milanor.Building.Common.Model.Report;

namespace Milanor.Building.App.ViewModel
{
    public class InspectionSummaryViewModel : BaseViewModel
    {
        private readonly IInspectionService _inspectionService;
        private readonly IInspectionReportService _inspectionReportService;

        /// <summary>
        /// Stays null until Load runs; reading .Value before then throws InvalidOperationException,
        /// which the catch block wraps like any other failure.
        /// </summary>
        private int? _inspectionId;

        public List<IssuesByStructure> IssuesByStructures { get; private set; }

        public InspectionSummaryViewModel(IInspectionService inspectionService, IInspectionReportService inspectionReportService, IErrorService errorService, IReadOnlyUserStoreService userStoreService)
            : base(errorService, userStoreService)
        {
            _inspectionService = inspectionService;
            _inspectionReportService = inspectionReportService;
            Title = Localization.Summary;
        }

        public async Task Load(int inspectionId, bool allIssues)
        {
            try
            {
                _inspectionId = inspectionId;
                var inspectionReport = await _inspectionReportService.GetInspectionReport(inspectionId, false, allIssues);
                // Building the per-structure issue summary runs on the thread pool, so the caller
                // is not blocked while the report is grouped.
                await Task.Run(() =>
                {
                    IssuesByStructures = inspectionReport.GetIssueSummary();
                    Title = Localization.Summary;
                });
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Failed loading Issues for inspection with id:'{inspectionId}'");
            }
        }

        public async Task<List<CheckpointsStructureInfo>> GetEmptyMandatoryCheckPointInfos()
        {
            try
            {
                return await Task.Run(() => _inspectionService.GetEmptyMandatoryCheckPointInfos(_inspectionId.Value));
            }

            catch (Exception e)
            {
                throw HandleException(e, $"Failed loading empty mandatory CheckPoint Infos for inspectionId:'{_inspectionId}'");
            }
        }
    }
}
