/*
 * Loads private-unit structures, either for one building or for every building the current login
 * can list, wraps each as an IUnit, groups them under building labels and attaches shared context
 * to every unit: inspections, addresses, buildings, executor contacts and template checklists. The
 * loaders start the independent service calls as background tasks first and then build the unit
 * list, so those fetches overlap the structure walk; each task is awaited only inside its matching
 * Add…Context helper. Units holds the full grouping and FilteredUnits a text-filtered view that
 * FilterUnits rebuilds from Units. The refresh methods re-apply inspection, contact and checklist
 * context to the units already loaded, and CreateNewInspection cancels an in-progress inspection
 * before starting a new one.
 */
using Autofac;
using Milanor.Building.App.DAL;
using Milanor.Building.App.DAL.Template;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.App.ViewModel.Models;
using Milanor.Building.App.ViewModel.Models.Adapters;
using Milanor.Building.App.ViewModel.Models.API;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Milanor.Building.App.ViewModel
{
    public class UnitListViewModel : BaseViewModel
    {
        /// <summary>
        /// Each pair is a building label and that building's units. A single-building load always
        /// yields exactly one pair, even with an empty list; the all-buildings load leaves out
        /// buildings that have no units.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, List<IUnit>>> Units { get; private set; }
        /// <summary>
        /// After each load this is a new collection holding the same pairs as Units, so its inner
        /// lists are the same List instances until FilterUnits replaces it.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, List<IUnit>>> FilteredUnits { get; private set; }
        /// <summary>
        /// Evaluated on every read, so it follows whatever login CurrentLogin returns at that
        /// moment.
        /// </summary>
        public bool CanAddUnit => CurrentLogin.CheckPermission(Permission.AddNewUnit);

        private readonly IBuildingService _buildingService;
        private readonly IStructureService _structureService;
        private readonly IInspectionService _inspectionService;
        private readonly IInspectionLogService _inspectionLogService;
        private readonly ITemplateChecklistService _templateChecklistService;
        private readonly IAddressService _addressService;
        private readonly IAppProperties _appProperties;
        private readonly IContactService _contactService;

        /// <summary>
        /// Set only by LoadUnitsForBuilding. RefreshInspectionsForBuilding reads .Value, so calling
        /// it before a single-building load throws InvalidOperationException.
        /// </summary>
        private int? _buildingId;
        /// <summary>
        /// Each dependency except errorService and userStoreService is null-checked here; those two
        /// go straight to the base class. Both collections start empty, so they are non-null before
        /// any load.
        /// </summary>
        public UnitListViewModel(
            IBuildingService buildingService,
            IStructureService structureService,
            IInspectionService inspectionService,
            IInspectionLogService inspectionLogService,
            IErrorService errorService,
            IReadOnlyUserStoreService userStoreService,
            IAppProperties appProperties,
            ITemplateChecklistService templateChecklistService,
            IAddressService addressService,
            IContactService contactService
        ) : base(errorService, userStoreService)
        {
            _buildingService = buildingService ?? throw new ArgumentNullException(nameof(buildingService));
            _structureService = structureService ?? throw new ArgumentNullException(nameof(structureService));
            _inspectionService = inspectionService ?? throw new ArgumentNullException(nameof(inspectionService));
            _inspectionLogService = inspectionLogService ?? throw new ArgumentNullException(nameof(inspectionLogService));
            _appProperties = appProperties ?? throw new ArgumentNullException(nameof(appProperties));
            _templateChecklistService = templateChecklistService ?? throw new ArgumentNullException(nameof(templateChecklistService));
            _addressService = addressService ?? throw new ArgumentNullException(nameof(addressService));
            _contactService = contactService ?? throw new ArgumentNullException(nameof(contactService));
            Title = Localization.Units;
            FilteredUnits = new ObservableCollection<KeyValuePair<string, List<IUnit>>>();
            Units = new ObservableCollection<KeyValuePair<string, List<IUnit>>>();
        }

        /// <summary>
        /// Walks building, then floors, then each floor's private-units container, then that
        /// container's children, turning private-unit children into units.
        /// </summary>
        public async Task LoadUnitsForBuilding(int buildingId)
        {
            try
            {
                _buildingId = buildingId;
                var units = new List<IUnit>();
                var addressIdList = new List<int?>();
                // These three fetches start before the building is awaited and run alongside the
                // floor walk; they are awaited later in the context helpers.
                var inspectionsTask = Task.Run(() => _inspectionService.ListByBuilding(buildingId, false));
                var contactsTask = Task.Run(() => _contactService.GetAvailableInspectionExecutors(buildingId));
                var tnTask = GetAvailableChecklists(buildingId);

                var building = await Task.Run(() => _buildingService.Get(buildingId)).ConfigureAwait(false);
                // Wraps the single building in an already-completed task so the same
                // AddBuildingContextsToObjects helper used by the all-buildings load applies here.
                var buildingsTask = Task.FromResult(new List<BuildingSummary> { building });
                var groupKey = building.Label;

                var floors = await Task.Run(() => _buildingService.GetBuildingFloors(_buildingId.Value)).ConfigureAwait(false);
                foreach (var floor in floors)
                {
                    // Only the first child of type PrivateUnits on each floor is used; floors
                    // without one are skipped. floor.Id.Value throws if a floor has no id.
                    var privateUnits = (await Task.Run(() => _structureService.ListByParent(floor.Id.Value)).ConfigureAwait(false))
                        .FirstOrDefault(s => s.Type == StructureType.PrivateUnits);
                    if (privateUnits == null)
                        continue;

                    var structures = await Task.Run(() => _structureService.ListByParent(privateUnits.Id.Value)).ConfigureAwait(false);
                    // Address ids are collected from every child structure with an id, while the
                    // units below keep only children that IsPrivateUnit accepts.
                    addressIdList.AddRange(structures.Select(s => s.AddressId).Where(s => s.HasValue));
                    units.AddRange(structures
                        .Where(s => StructureBusinessRules.IsPrivateUnit(s.Type))
                        .Select(s => new StructureToUnitAdapter(s)));
                }

                // Addresses are fetched one at a time on a background task, after the walk,
                // because only then is the id list complete; a repeated id is fetched again.
                var addressTask = Task.Run(() => addressIdList.Select(i => _addressService.Get(i.Value)).ToList());

                // The one group is built even when units is empty, so Units then holds the
                // building label with an empty list.
                var groupedUnits = new List<KeyValuePair<string, List<IUnit>>>
                {
                    new KeyValuePair<string, List<IUnit>>(groupKey, units)
                };

                // With no units the tasks started above are never awaited, so their results and
                // any exceptions they raise go unobserved here.
                if (units.Any())
                {
                    await AddInspectionsContextToObjects(inspectionsTask, units.Cast<IInspectionsContextualizable>().ToList()).ConfigureAwait(false);
                    await AddAddressContextToObjects(addressTask, units.Cast<IAddressContextualizable>().ToList()).ConfigureAwait(false);
                    await AddBuildingContextsToObjects(buildingsTask, units.Cast<IBuildingContextualizable>().ToList()).ConfigureAwait(false);
                    await AddAuthorsContextToObjects(contactsTask, units.Cast<IContactsContextualizable>().ToList()).ConfigureAwait(false);
                    await AddTemplateChecklistContextToObjects(tnTask, units.Cast<ITemplateChecklistContextualizable>().ToList()).ConfigureAwait(false);
                }

                Units = new ObservableCollection<KeyValuePair<string, List<IUnit>>>(groupedUnits);

                FilteredUnits = new ObservableCollection<KeyValuePair<string, List<IUnit>>>(Units);
            }
            catch (Exception e)
            {
                // Throws the exception that HandleException returns, with the building id in the
                // message.
                throw HandleException(e, $"Failed loading Units for buildingId:'{buildingId}'");
            }
        }

        /// <summary>
        /// Fetches every structure in one call and partitions it by building. Example: buildings A
        /// (StructureId 10) and B (StructureId 20), and private units with BuildingStructureId 10,
        /// 10 and 30: A's group gets two units, B is skipped, and the unit under 30 belongs to no
        /// listed building and is dropped.
        /// </summary>
        public async Task LoadUnitsForAllBuildings()
        {
            try
            {
                var units  = new List<IUnit>();
                // CurrentLogin.Id.Value throws if the current login has no id.
                var buildingsTask = Task.Run(() => _buildingService.List(CurrentLogin.Id.Value));
                var inspectionsTask = Task.Run(() => _inspectionService.List(false));
                var contactsTask = Task.Run(() => _contactService.GetAvailableInspectionExecutors());
                // Across all buildings only the checklists shared by every building (no root structure) apply.
                var tnTask = GetAvailableChecklists(0);
                // Awaited without ConfigureAwait(false), unlike the awaits after it.
                var buildings = await buildingsTask;

                var structures = await Task.Run(() => _structureService.List());
                // Ids come from every structure, whatever its building or type.
                var addressIdList = structures.Select(s => s.AddressId).Where(s => s.HasValue).ToList();
                var addressTask = Task.Run(() => addressIdList.Select(i => _addressService.Get(i.Value)).ToList());

                var groupedUnits = new List<KeyValuePair<string, List<IUnit>>>();
                foreach (var building in buildings)
                {
                    var buildingUnits = structures
                        .Where(s => s.BuildingStructureId == building.StructureId)
                        .Where(s => StructureBusinessRules.IsPrivateUnit(s.Type))
                        .Select(s => new StructureToUnitAdapter(s))
                        .ToList<IUnit>();
                    // Buildings with no private units get no group at all, unlike the
                    // single-building load.
                    if (!buildingUnits.Any())
                        continue;

                    units.AddRange(buildingUnits);
                    groupedUnits.Add(new KeyValuePair<string, List<IUnit>>(building.Label, buildingUnits));
                }

                if (units.Any())
                {
                    await AddInspectionsContextToObjects(inspectionsTask, units.Cast<IInspectionsContextualizable>().ToList()).ConfigureAwait(false);
                    await AddAddressContextToObjects(addressTask, units.Cast<IAddressContextualizable>().ToList()).ConfigureAwait(false);
                    // buildingsTask has already completed here, so every unit receives the full
                    // list of the login's buildings.
                    await AddBuildingContextsToObjects(buildingsTask, units.Cast<IBuildingContextualizable>().ToList()).ConfigureAwait(false);
                    await AddAuthorsContextToObjects(contactsTask, units.Cast<IContactsContextualizable>().ToList()).ConfigureAwait(false);
                    await AddTemplateChecklistContextToObjects(tnTask, units.Cast<ITemplateChecklistContextualizable>().ToList()).ConfigureAwait(false);
                }
                Units = new ObservableCollection<KeyValuePair<string, List<IUnit>>>(groupedUnits);

                FilteredUnits = new ObservableCollection<KeyValuePair<string, List<IUnit>>>(Units);
            }
            catch (Exception e)
            {
                throw HandleException(e, "Failed loading Units for all buildings");
            }
        }

        /// <summary>
        /// A null id loads all buildings; any value, including 0, loads that one building.
        /// </summary>
        public Task LoadAsync(int? buildingId = null)
        {
            if (!buildingId.HasValue)
                return LoadUnitsForAllBuildings();
            return LoadUnitsForBuilding(buildingId.Value);
        }

        /// <summary>
        /// Re-fetches inspections, executors and checklists for the last single-building load and
        /// sets them on the unit objects already in Units. Addresses and building context are not
        /// touched, and Units and FilteredUnits are not replaced.
        /// </summary>
        public async Task RefreshInspectionsForBuilding()
        {
            var buildingId = _buildingId.Value;
            var unitList = Units.SelectMany(u => u.Value).ToList();
            var inspectionsTask = Task.Run(() => _inspectionService.ListByBuilding(buildingId, false));
            var contactsTask = Task.Run(() => _contactService.GetAvailableInspectionExecutors(buildingId));
            var tnTask = GetAvailableChecklists(buildingId);
            await AddInspectionsContextToObjects(inspectionsTask, unitList.Cast<IInspectionsContextualizable>().ToList()).ConfigureAwait(false);
            await AddAuthorsContextToObjects(contactsTask, unitList.Cast<IContactsContextualizable>().ToList()).ConfigureAwait(false);
            await AddTemplateChecklistContextToObjects(tnTask, unitList.Cast<ITemplateChecklistContextualizable>().ToList()).ConfigureAwait(false);
        }

        public async Task RefreshInspections()
        {
            // Captures the current Units collection before awaiting, so a load that replaces Units
            // meanwhile does not change which units are refreshed.
            var units = Units;
            var buildingsTask = Task.Run(() => _buildingService.List(CurrentLogin.Id.Value));
            var inspectionsTask = Task.Run(() => _inspectionService.List(false));
            var contactsTask = Task.Run(() => _contactService.GetAvailableInspectionExecutors());
            // Across all buildings only the checklists shared by every building (no root structure) apply.
            var tnTask =  GetAvailableChecklists(0);
            await buildingsTask;
            var unitList = units.SelectMany(u => u.Value).ToList();
            await AddInspectionsContextToObjects(inspectionsTask, unitList.Cast<IInspectionsContextualizable>().ToList()).ConfigureAwait(false);
            await AddAuthorsContextToObjects(contactsTask, unitList.Cast<IContactsContextualizable>().ToList()).ConfigureAwait(false);
            await AddTemplateChecklistContextToObjects(tnTask, unitList.Cast<ITemplateChecklistContextualizable>().ToList()).ConfigureAwait(false);
        }


        /// <summary>
        /// Passes the same Inspection list instance to every object.
        /// </summary>
        private async Task AddInspectionsContextToObjects(Task<List<Inspection>> ownedInspectionsTask, List<IInspectionsContextualizable> objects)
        {
            var ownedInspections = await ownedInspectionsTask.ConfigureAwait(false);

            foreach (var inspContxtualizable in objects)
            {
                inspContxtualizable.SetOwnedInspectionsContext(ownedInspections);
            }
        }

        /// <summary>
        /// Projects each InspectionDetail to its Inspection. The projection runs again for every
        /// object, so each object gets its own new list.
        /// </summary>
        private async Task AddInspectionsContextToObjects(Task<List<InspectionDetail>> ownedInspectionsTask, List<IInspectionsContextualizable> objects)
        {
            var ownedInspections = await ownedInspectionsTask.ConfigureAwait(false);

            foreach (var inspContxtualizable in objects)
            {
                inspContxtualizable.SetOwnedInspectionsContext(ownedInspections.Select(x => x.Inspection).ToList());
            }
        }

        /// <summary>
        /// Every object receives the same full address list, not only its own address.
        /// </summary>
        private async Task AddAddressContextToObjects(Task<List<Address>> addressTask, List<IAddressContextualizable> objects)
        {
            var address = await addressTask.ConfigureAwait(false);
            foreach (var addressContxtualizable in objects)
            {
                addressContxtualizable.SetAddressContext(address);
            }
        }

        private async Task AddBuildingContextsToObjects(Task<List<BuildingSummary>> buildingsTask, List<IBuildingContextualizable> objects)
        {
            var buildings = await buildingsTask.ConfigureAwait(false);

            foreach (var bc in objects)
            {
                bc.SetBuildingContext(buildings);
            }
        }

        /// <summary>
        /// Like the other helpers, this awaits its task first, so a failed fetch surfaces here as
        /// an exception before any object is updated.
        /// </summary>
        private async Task AddAuthorsContextToObjects(Task<List<Contact>> contactsTask, List<IContactsContextualizable> objects)
        {
            var contacts = await contactsTask.ConfigureAwait(false);

            foreach (var bc in objects)
            {
                bc.SetContactsContext(contacts);
            }
        }

        private async Task AddTemplateChecklistContextToObjects(Task<List<ChecklistNode>> tnTask, List<ITemplateChecklistContextualizable> objects)
        {
            var checklistNodes = await tnTask.ConfigureAwait(false);

            foreach (var tnc in objects)
            {
                tnc.SetTemplateChecklistsContext(checklistNodes);
            }
        }

        /// <summary>
        /// A null text leaves FilteredUnits unchanged. Matching is a lower-cased substring test, so
        /// "b2" matches "Block B2". An empty text matches every unit whose SearchString is not
        /// empty, and units with a null or empty SearchString never match. Groups with no match are
        /// left out, and each kept group gets a new list.
        /// </summary>
        public void FilterUnits(string text)
        {
            if (text != null)
            {
                var tempFilteredUnits = new ObservableCollection<KeyValuePair<string, List<IUnit>>>();
                foreach (var unit in Units)
                {
                    var filteredValues =
                        unit.Value.Where(v => !string.IsNullOrEmpty(v.SearchString) && v.SearchString.ToLower().Contains(text.ToLower())).ToList();
                    if (filteredValues.Any())
                        tempFilteredUnits.Add(new KeyValuePair<string, List<IUnit>>(unit.Key, filteredValues));
                }

                FilteredUnits = tempFilteredUnits;
            }
        }

        #region Template
        /// <summary>
        /// The checklist type comes from the business rule for InspectionType.Checklist and is
        /// computed inside the try, so a failure there is also reported with the structure id. The
        /// service call runs on a background task, so callers get a task already in flight.
        /// </summary>
        public async Task<List<ChecklistNode>> GetAvailableChecklists(int structureId)
        {
            TemplateChecklistNodeType? checklistType = null;
            try
            {
                checklistType = ChecklistBusinessRules.GetTemplateChecklistTypeForInspectionType(InspectionType.Checklist);
                return await Task.Run(() => _templateChecklistService.List(structureId, checklistType));
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Failed retrieving checklists for structureId:'{structureId}'");
            }
        }
        #endregion

        #region Inspection
        public bool IsCurrentDeviceTokenMatchInspectionDeviceToken(int inspectionId)
        {
            // Makes a synchronous service call and compares the stored inspection's device token
            // with this device's token.
            return _inspectionService.Get(inspectionId, false).DeviceToken == _appProperties.DeviceToken;
        }

        public async Task<Inspection> CreateNewInspection(IUnit unit, int? templateChecklistId = null)
        {
            InspectionType inspectionType = default(InspectionType);
            try
            {
                inspectionType = InspectionType.Checklist;
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Failed Create Or Edit Inspection for structureId: '{unit.StructureId}' inspectionType:'{inspectionType}'");
            }

            // Only the first in-progress inspection is cancelled. An inspection without an id is
            // skipped. The cancellation log entry is saved with a null structure id.
            var inspectionInProgress = unit.Inspections.FirstOrDefault(x => x.FlowStatus == InspectionFlowStatus.InProgress);
            if (inspectionInProgress?.Id != null)
            {
                await Task.Run(() => _inspectionService.CancelInspection(inspectionInProgress.Id.Value)).ConfigureAwait(false);
                await _inspectionLogService.SaveUserLocation(inspectionInProgress.Id.Value, null, InspectionLogType.Undetermined, InspectionLogActionType.Cancelled).ConfigureAwait(false);
            }

            // The new inspection is bound to this device and the current login, scheduled at the
            // current local time and already marked InProgress.
            var inspection = new Inspection
            {
                Type = inspectionType,
                RootStructureId = unit.RootStructureId,
                StructureId = unit.StructureId,
                DeviceToken = _appProperties.DeviceToken,
                ScheduledOn = DateTime.Now,
                ExecutorLoginId = CurrentLogin.Id,
                FlowStatus = InspectionFlowStatus.InProgress
            };

            await _inspectionService.CreateNewInspection(inspection);
            // Reads inspection.Id.Value, so it throws unless CreateNewInspection has filled in the
            // id on the passed object.
            await _inspectionLogService.SaveUserLocation(inspection.Id.Value, unit.StructureId, InspectionLogType.Undetermined, InspectionLogActionType.Created);

            return inspection;
        }
        #endregion
    }
}
