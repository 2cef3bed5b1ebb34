/*
 * Loads a building's inspection history and keeps a filtered view of it for a logbook screen. Load
 * fetches the building summary and all inspection details on a background task and can narrow them
 * to one unit. It then fills FilteredInspections with the completed-and-planned view. SortLogsBy
 * switches that view and needs Inspections to have been loaded first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.ViewModel
{
    public class LogbookViewModel : BaseViewModel
    {
        private readonly IInspectionService _inspectionService;

        private readonly IBuildingService _buildingService;

        private readonly IStructureService _structureService;
        public BuildingSummary Building { get; private set; }
        public List<InspectionDetail> Inspections { get; private set; }
        /// <summary>
        /// Created once in the constructor and then cleared and refilled in place, so anything
        /// holding this list sees each new filter.
        /// </summary>
        public List<InspectionDetail> FilteredInspections { get; private set; }

        public LogbookViewModel(IInspectionService inspectionService,
                                IBuildingService buildingService,
                                IErrorService errorService,
                                IReadOnlyUserStoreService userStoreService,
                                IStructureService structureService) : base(errorService, userStoreService)
        {
            _inspectionService = inspectionService;
            _buildingService = buildingService;
            _structureService = structureService;
            FilteredInspections = new List<InspectionDetail>();
        }

        public async Task Load(int buildingStructureId, int? unitId = null)
        {
            try
            {
                await Task.Run(() =>
                               {
                                   Building = _buildingService.Get(buildingStructureId);
                                   Inspections = _inspectionService.GetInspectionDetails(buildingStructureId);
                                   // A unit id keeps only inspections whose StructureId equals it.
                                   // In that case the error message reports the unit id instead of
                                   // the building id.
                                   if (unitId != null)
                                       Inspections = Inspections.Where(i => i.Inspection.StructureId == unitId).ToList();
                                   SortLogsBy(InspectionFlowStatus.Completed);
                               });
            }
            catch (System.Exception exception)
            {
                throw HandleException(exception, $"Failed loading logbook for structureId:'{unitId ?? buildingStructureId}'");
            }
        }

        public List<ReportType> GetAvailableReportsFor(int inspectionId)
        {
            try
            {
                // Unlike Load, this runs synchronously on the caller's thread.
                return _inspectionService.GetGeneratedReportTypes(inspectionId);
            }
            catch (System.Exception exception)
            {
                throw HandleException(exception, $"Error during getting available ReportTypes for inspectionId{inspectionId}");
            }
        }

        public void SortLogsBy(InspectionFlowStatus type)
        {
            FilteredInspections.Clear();
            // Only Completed is tested. It selects completed and planned inspections, while any
            // other status, for example Planned or InProgress, selects in-progress and canceled
            // ones.
            if (type == InspectionFlowStatus.Completed)
                FilteredInspections.AddRange(Inspections.Where(i => i.Inspection.FlowStatus == InspectionFlowStatus.Completed ||
                                                                   i.Inspection.FlowStatus == InspectionFlowStatus.Planned));
            else
                FilteredInspections.AddRange(Inspections.Where(i => i.Inspection.FlowStatus == InspectionFlowStatus.InProgress ||
                                                                   i.Inspection.FlowStatus == InspectionFlowStatus.Canceled));
        }
    }
}
