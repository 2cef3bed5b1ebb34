/*
 * Loads one structure as a "unit" for a detail screen and lets that screen start inspections and
 * raise issues on it. Load fetches the structure and its building, starts the inspection and
 * executor queries alongside, then wraps the structure in an adapter. Small helper methods await
 * each task and push building, address, inspection and contact context into that adapter. Load
 * then sets the title, the unit's meters and the edit permission. AddIssue reads Unit, so it needs
 * a successful Load first, and every public async method passes failures through HandleException
 * and rethrows the result.
 */
using Autofac;
using Milanor.Building.App.DAL;
using Milanor.Building.App.DAL.Template;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.App.ViewModel.Models.Adapters;
using Milanor.Building.App.ViewModel.Models.API;
using Milanor.Building.App.ViewModel.UnitTiles;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Rules.Business;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Milanor.Building.App.ViewModel
{
    public class UnitDetailViewModel : BaseViewModel
    {
        private readonly IStructureService _structureService;
        private readonly IInspectionService _inspectionService;
        private readonly IInspectionLogService _inspectionLogService;
        private readonly IAppProperties _appProperties;
        private readonly IUnitTileCreationService _unitTileCreationService;
        private readonly ITemplateChecklistService _templateChecklistService;
        private readonly IMeterService _meterService;
        private readonly IBuildingService _buildingService;
        private readonly IAddressService _addressService;
        private readonly IContactService _contactService;
        private readonly IIssueService _issueService;

        public IUnit Unit { get; private set; }
        public List<UnitTile> UnitTiles { get; private set; }
        public List<MeterDetail> Meters { get; private set; }
        public bool CanEditBuilding { get; private set; }
        /// <summary>
        /// Read only when Load builds the tiles, so it must be set before Load to take effect.
        /// </summary>
        public bool ShowDisabledTiles { get; set; }
        
        public UnitDetailViewModel(IStructureService structureService, IInspectionService inspectionService, IErrorService errorService,
            IReadOnlyUserStoreService userStoreService, IUnitTileCreationService unitTileCreationService, IAppProperties appProperties,
            ITemplateChecklistService templateChecklistService, IInspectionLogService inspectionLogService, IMeterService meterService,
            IBuildingService buildingService, IAddressService addressService, IContactService contactService, IIssueService issueService)
            : base(errorService, userStoreService)
        {
            // The first four services are stored as given, while the remaining ones throw
            // ArgumentNullException when missing.
            _unitTileCreationService = unitTileCreationService;
            _inspectionService = inspectionService;
            _structureService = structureService;
            _appProperties = appProperties;
            _templateChecklistService = templateChecklistService ?? throw new ArgumentNullException(nameof(templateChecklistService));
            _inspectionLogService = inspectionLogService ?? throw new ArgumentNullException(nameof(inspectionLogService));
            _meterService = meterService ?? throw new ArgumentNullException(nameof(meterService));
            _buildingService = buildingService ?? throw new ArgumentNullException(nameof(buildingService));
            _addressService = addressService ?? throw new ArgumentNullException(nameof(addressService));
            _contactService = contactService ?? throw new ArgumentNullException(nameof(contactService));
            _issueService = issueService ?? throw new ArgumentNullException(nameof(issueService));

            // Starts empty and is replaced only when Load finds the structure; Unit and Meters
            // stay null until then.
            UnitTiles = new List<UnitTile>();
        }

        public async Task Load(int structureId)
        {
            try
            {
                var structure = await Task.Run(() => _structureService.Get(structureId)).ConfigureAwait(false);
                // A missing structure ends Load quietly, leaving Unit, Meters, Title and
                // CanEditBuilding unchanged.
                if (structure != null)
                {
                    // Throws InvalidOperationException when the structure has no building id; the
                    // catch below wraps it.
                    int buildingId = structure.BuildingStructureId.Value;

                    // These two queries start before the building lookup is awaited, so the three
                    // run concurrently; they are awaited later inside the helpers.
                    var ownedInspectionsTask = Task.Run(() => _inspectionService.ListByBuilding(buildingId, true, true, true));
                    var authorsTask = Task.Run(() => _contactService.GetAvailableInspectionExecutors(buildingId));
                    var building = await Task.Run(() => _buildingService.Get(buildingId)).ConfigureAwait(false);
                    // The single building is wrapped in an already completed task so it fits the
                    // same helper shape as the other contexts.
                    var buildingsTask = Task.FromResult(new List<BuildingSummary>()
                    { building });

                    //NOTE: Unit = Structure + inspections + buildings + Address (+ other stuff)
                    Unit = new StructureToUnitAdapter(structure);
                    // Tiles are created from the adapter before any context has been set on it.
                    UnitTiles = _unitTileCreationService.Create(Unit, ShowDisabledTiles);

                    // Each "as" cast yields null if the adapter lacks that interface, and the
                    // helper would then fail on the null target.
                    await AddBuildingContextsToObject(buildingsTask, Unit as IBuildingContextualizable).ConfigureAwait(false);

                    if (structure.AddressId.HasValue)
                    {
                        // The address context is set only when the structure carries an address
                        // id; otherwise the unit has none.
                        await AddAddressContextToObject(Task.Run(() => _addressService.Get(structure.AddressId.Value)), Unit as IAddressContextualizable).ConfigureAwait(false);
                    }
                    
                    await AddInspectionsContextToObject(ownedInspectionsTask, Unit as IInspectionsContextualizable).ConfigureAwait(false);
                    await AddAuthorsContextToObject(authorsTask, Unit as IContactsContextualizable).ConfigureAwait(false);

                    // For example, building label "Block A" and unit name "Flat 3" give "Block A -
                    // Flat 3".
                    Title = Unit.ParentBuilding.Label + " - " + Unit.Name;

                    var meters = await Task.Run(() => _meterService.List(buildingId)).ConfigureAwait(false);
                    // Meters are listed for the whole building, then filtered to those whose
                    // apartment structure is this structure.
                    Meters = meters.Where(m => m.Meter.ApartmentStructureId == structure.Id).ToList();

                    // The permission is checked against the building's structure id, or null if
                    // the building lookup returned nothing.
                    CanEditBuilding = CurrentLogin.CheckPermission(Permission.EditBuilding, building?.StructureId);
                }
            }
            catch (Exception e)
            {
                // HandleException builds the exception that is thrown, with the structure id in
                // its message.
                throw HandleException(e, $"Failed to Load structure with structureId:'{structureId}'");
            }
        }
        
        private async Task AddInspectionsContextToObject(
            Task<List<Inspection>> ownedInspectionsTask, IInspectionsContextualizable target)
        {
            var ownedInspections = await ownedInspectionsTask.ConfigureAwait(false);

            target.SetOwnedInspectionsContext(ownedInspections);
        }

        private async Task AddAddressContextToObject(Task<Address> addressTask, IAddressContextualizable target)
        {
            var addressess = await addressTask.ConfigureAwait(false);

            target.SetAddressContext(new List<Address>() { addressess});
        }

        private async Task AddBuildingContextsToObject(Task<List<BuildingSummary>> buildingsTask, IBuildingContextualizable target)
        {
            var buildings = await buildingsTask.ConfigureAwait(false);

            target.SetBuildingContext(buildings);
        }
        
        private async Task AddAuthorsContextToObject(Task<List<Contact>> contactsTask, IContactsContextualizable target)
        {
            var contacts = await contactsTask.ConfigureAwait(false);

            target.SetContactsContext(contacts);
        }

        public async Task<List<ChecklistNode>> GetAvailableChecklists(InspectionType inspectionType, int structureId)
        {
            try
            {
                // The inspection type is first mapped to a template checklist type, and templates
                // are listed for that type and structure on a pool thread.
                var checklistType = ChecklistBusinessRules.GetTemplateChecklistTypeForInspectionType(inspectionType);
                return await Task.Run(() => _templateChecklistService.List(structureId, checklistType));
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Failed retrieving checklists for structureId:'{structureId}'");
            }
        }
        public bool IsCurrentDeviceTokenMatchInspectionDeviceToken(int inspectionId)
        {
            // Synchronous lookup; true only when the inspection was stamped with this device's
            // token, as CreateNewInspection does.
            return _inspectionService.Get(inspectionId, false).DeviceToken == _appProperties.DeviceToken;
        }

        public async Task<Inspection> CreateNewInspection(
            IUnit unit, InspectionType inspectionType, int? templateChecklistId = null)
        {
            try
            {
                //if there is an inspection in process of being taken, mark it canceled and continue to open a new one
                var inspectionInProgress = unit.Inspections.FirstOrDefault(x => x.FlowStatus == InspectionFlowStatus.InProgress);
                // Only the first in-progress inspection found is cancelled, and only if it already
                // has an id. Its log entry is saved with no structure id and the resumed action.
                if (inspectionInProgress?.Id != null)
                {
                    await Task.Run(() => _inspectionService.CancelInspection(inspectionInProgress.Id.Value)).ConfigureAwait(false);

                    await _inspectionLogService.SaveUserLocation(inspectionInProgress.Id.Value, null
                        , InspectionLogType.LocationPinpointed, InspectionLogActionType.MarkedAsResumed).ConfigureAwait(false);
                }

                // The new inspection is stamped with this device's token, the current login as
                // executor, the local time now and an in-progress status.
                var inspection = new Inspection
                {
                    Type = inspectionType,
                    RootStructureId = unit.RootStructureId,
                    StructureId = unit.StructureId,
                    DeviceToken = _appProperties.DeviceToken,
                    ScheduledOn = DateTime.Now,
                    ExecutorLoginId = CurrentLogin.Id,
                    FlowStatus = InspectionFlowStatus.InProgress,
                    TemplateChecklistNodeId = templateChecklistId
                };

                //make 'started inspection'
                await _inspectionService.CreateNewInspection(inspection).ConfigureAwait(false);

                // Id.Value assumes the service call above filled in the id on this same object; a
                // null id throws here and is wrapped by the catch.
                await _inspectionLogService.SaveUserLocation(inspection.Id.Value, unit.StructureId
                    , InspectionLogType.LocationPinpointed, InspectionLogActionType.MarkedAsStarted).ConfigureAwait(false);

                return inspection;
            }
            catch (Exception e)
            {
                throw HandleException(e, 
                    $"Failed Create Or Edit Inspection for structureId: '{unit.StructureId}' inspectionType:'{inspectionType}'");
            }
        }

        public async Task<Issue> AddIssue()
        {
            // Read outside the try, so calling this before Load has set Unit throws
            // NullReferenceException without passing through HandleException.
            int structureId = Unit.StructureId;

            try
            {
                // The structure is fetched again, synchronously, to copy its site, building and
                // own ids onto the new issue.
                var structure = _structureService.Get(structureId);
                var issue = new Issue();
                issue.SiteStructureId = structure.SiteStructureId;
                issue.BuildingStructureId = structure.BuildingStructureId;
                issue.StructureId = structure.Id;
                
                // The same issue instance passed to Add is returned to the caller.
                await _issueService.Add(issue).ConfigureAwait(false);

                return issue;
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Failed to create an issue for Building or site with id {structureId}");
            }
        }
    }
}
