/*
 * Loads one inspection and one structure, then fetches that structure's checkpoints for the
 * inspection and groups them by issue category for display, with the structure label as the title.
 * The identifier, type and permission properties all read the loaded inspection or structure, so
 * they only work once Load has finished. Edit rights come from the InspectionEdit permission on
 * the inspection's root structure. The inspection type then chooses between checkpoint editing and
 * element editing, so at most one of the two is ever true.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.ViewModel
{
    public class InspectionCheckPointListViewModel : InspectionCheckPointListBaseViewModel
    {
        private readonly IInspectionService _inspectionService;

        private Inspection _inspection;

        public Structure Structure { get; private set; }

        public Dictionary<IssueCategoryType, List<InspectionCheckPointDetail>> InspectionCheckPointGroups { get; private set; }

        public override int InspectionId => _inspection.Id.Value;

        public override int StructureId => Structure.Id.Value;
        /// <summary>
        /// Reading Value throws when the structure has no building structure id, so this only works
        /// for structures placed under a building.
        /// </summary>
        public override int RootStructureId => Structure.BuildingStructureId.Value;
        public override InspectionType InspectionType => _inspection.Type;
        public override StructureType StructureType => Structure.Type;

        public InspectionCheckPointListViewModel(
            IStructureService structureService,
            IInspectionCheckPointService inspectionCheckPointService,
            IInspectionStructureService inspectionStructureService,
            IIssueService issueService,
            IErrorService errorService,
            IReadOnlyUserStoreService userStoreService,
            IInspectionService inspectionService,
            IMultimediumService multimediumService) : base(structureService,
            inspectionCheckPointService,
            inspectionStructureService,
            issueService,
            inspectionService,
            errorService,
            userStoreService,
            multimediumService)
        {
            _inspectionService = inspectionService;
        }

        public bool CanEditOnTheGo => CurrentLogin.CheckPermission(Permission.InspectionEdit, _inspection.RootStructureId);
        /// <summary>
        /// Element inspections edit elements instead of checkpoints, which is why this flag and
        /// CanEditElements exclude each other.
        /// </summary>
        public bool CanEditCheckPoints => CanEditOnTheGo && _inspection.Type != InspectionType.Element;

        public bool CanEditElements => CanEditOnTheGo && _inspection.Type == InspectionType.Element;

        public override async Task Load(int inspectionId, int privateUnitsStructureId)
        {
            try
            {
                // All service calls and property assignments run on a worker thread, so callers
                // see the new Structure, groups and Title only after the await returns.
                await Task.Run(() =>
                {
                    _inspection = _inspectionService.Get(inspectionId, false);
                    Structure = _structureService.Get(privateUnitsStructureId);

                    // We use Structure.Id.Value here instead of privateUnitsStructureId, because when opening from
                    // Hierarchy tab from mobile app, we pass SiteStructureId into InspectionHierarchySummaryPage
                    var checkPoints = InspectionCheckPointService.InspectionCheckPoints(InspectionId, Structure.Id.Value);

                    // Builds a map from each category to its checkpoints, keeping the order
                    // returned by the service. For example, checkpoints in categories A, B, A give
                    // {A: [first, third], B: [second]}. Categories with no checkpoints get no key
                    // at all.
                    InspectionCheckPointGroups = checkPoints
                        .ToLookup(c => c.CategoryType)
                        .ToDictionary(cg => cg.Key, cg => cg.ToList());

                    Title = Structure.Label;
                });
            }
            catch (System.Exception exception)
            {
                // Any failure is passed to HandleException together with both ids, and the
                // exception it returns is thrown to the caller.
                throw HandleException(exception, $"Failed loading {nameof(InspectionCheckPointListViewModel)} " +
                                           $"inspectionId:'{inspectionId}', " +
                                           $"and structureId:'{privateUnitsStructureId}'");
            }
        }
    }
}
