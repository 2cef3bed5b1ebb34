/*
 * Drives a building's detail screen. Load fetches the building summary, builds its tiles and sets
 * the title, and the other operations read the Building it stored, so Load must run first. The
 * counts, checklist list and delete summary run their service queries on Task.Run. Starting an
 * inspection cancels any inspection still in progress for that tile's type, creates the new one,
 * and logs the user location for both. Failures go through HandleException and are rethrown.
 */
using Milanor.Building.App.DAL;
using Milanor.Building.App.DAL.Template;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Translations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.App.ViewModel.BuildingTiles;


namespace Milanor.Building.App.ViewModel
{
    public class BuildingDetailViewModel : BaseViewModel
    {
        private readonly IMeterService _meterService;
        private readonly IBuildingService _buildingService;
        private readonly IStructureService _structureService;
        private readonly IInspectionService _inspectionService;
        private readonly IInspectionLogService _inspectionLogService;
        private readonly IAppProperties _appProperties;
        private readonly ITemplateChecklistService _templateChecklistService;
        private readonly IBuildingTileCreationService _buildingTileCreationService;
        private readonly IIssueService _issueService;

        public BuildingSummary Building { get; private set; }
        public List<BuildingTile> BuildingTiles { get; private set; }
        /// <summary>
        /// Passed to the tile creation service during Load; changing it afterwards has no effect
        /// until Load runs again.
        /// </summary>
        public bool ShowDisabledTiles { get; set; }
        /// <summary>
        /// Set by Load to true when the building's structure has a site structure id.
        /// </summary>
        public bool HasParentSite { get; set; }
        

        public BuildingDetailViewModel(IMeterService meterService, IBuildingService buildingService, 
            IStructureService structureService, IInspectionService inspectionService, IErrorService errorService,
            IReadOnlyUserStoreService userStoreService, IInspectionLogService inspectionLogService,
            ITemplateChecklistService templateChecklistService,
            IBuildingTileCreationService buildingTileCreationService, IAppProperties appProperties, IIssueService issueService) : base(errorService, userStoreService)
        {
            _templateChecklistService = templateChecklistService;
            _buildingTileCreationService = buildingTileCreationService;
            _meterService = meterService;
            _buildingService = buildingService;
            _inspectionService = inspectionService;
            _structureService = structureService;
            _inspectionLogService = inspectionLogService;
            _appProperties = appProperties;
            BuildingTiles = new List<BuildingTile>();
            _issueService = issueService;
        }

        public void Load(int buildingStructureId)
        {
            try {
                Building = _buildingService.Get(buildingStructureId);
                BuildingTiles = _buildingTileCreationService.Create(Building, ShowDisabledTiles);

                var buildingStructure = _structureService.Get(buildingStructureId);

                // The default title is the building's residence or address; it is replaced below
                // only when the structure has a parent.
                Title = Building.Address.ResidenceOrAddress();
                HasParentSite = buildingStructure.SiteStructureId != null;

                // A structure with no parent keeps the plain title; HasParentSite has already been
                // set by this point.
                if (buildingStructure.ParentStructureId == null) return;

                var parentStructure = _buildingService.Get(buildingStructure.ParentStructureId.Value);
            
                // The parent is loaded through the building service, and its address is combined
                // with the building's through the localized BuildingOnSite format.
                Title = string.Format(Localization.BuildingOnSite, Building.Address.ResidenceOrAddress(), parentStructure.Address.ResidenceOrAddress());
            }
            catch (Exception exception) {
                throw HandleException(exception, $"Failed to Load BuildingDetail with buildingStructureId:'{buildingStructureId}'");
            }
        }

        public async Task<int> GetMetersCount()
        {
            try
            {
                return await Task.Run(() => 
                {
                    // Counts all meters the meter service lists for the building's structure.
                    return _meterService.List(Building.StructureId).Count;
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed loading meter inspetions for structure: {Building.StructureId}");
            }
        }

        public async Task<int> GetFloorCount(int? structureId = null)
        {
            try
            {
                return await Task.Run(() =>
                {
                    // Counts only direct children of type Floor; floors nested deeper are
                    // not counted.
                    return _structureService.ListByParent(Building.StructureId).Count(s =>
                        s.Type == StructureType.Floor);
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed loading meter inspetions for structure: {structureId ?? Building.StructureId}");
            }
        }

        public async Task<int> GetBuildingCount(int? structureId = null)
        {
            try
            {
                return await Task.Run(() =>
                {
                    // Counts direct children of type Building. With one child floor and two child
                    // buildings, this returns 2.
                    return _structureService.ListByParent(Building.StructureId)
                        .Count(s => s.Type == StructureType.Building);
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed loading meter inspetions for structure: {structureId ?? Building.StructureId}");
            }
        }

        /// <summary>
        /// Permission is checked against the site structure when the building has one, otherwise
        /// against the building itself. With no Building loaded, both are null and the check
        /// receives null.
        /// </summary>
        public bool CanEditBuilding => CurrentLogin.CheckPermission(Permission.StructuresEdit, Building?.SiteStructureId ?? Building?.StructureId);

        public async Task<Inspection> CreateNewInspection(InspectionType inspectionType, int? templateChecklistId)
        {
            try
            {
                // SingleOrDefault throws if more than one tile has this inspection type, and that
                // exception is rethrown through HandleException. No matching tile, or a tile with
                // no inspection in progress, leaves this null.
                var inspectionInProgress = BuildingTiles
                    .SingleOrDefault(i => i.InspectionType == inspectionType)
                    ?.InspectionInProgress();

                // Only an in-progress inspection that already has an id is cancelled and given an
                // end log entry before the new one is created.
                if (inspectionInProgress?.Id != null)
                {
                    //abort previous inspection
                    await Task.Run(() => _inspectionService.CancelInspection(inspectionInProgress.Id.Value)).ConfigureAwait(false);

                    //set duration of cancelled inspection
                    await _inspectionLogService.SaveUserLocation(inspectionInProgress.Id.Value, null,
                        InspectionLogType.Create, InspectionLogActionType.End).ConfigureAwait(false);
                }

                //create new inspection
                var newInspection = new Inspection
                {
                    Type = inspectionType,
                    RootStructureId = Building.StructureId,
                    DeviceToken = _appProperties.DeviceToken,
                    ScheduledOn = DateTime.Now,
                    ExecutorLoginId = CurrentLogin.Id,
                    FlowStatus = InspectionFlowStatus.InProgress,
                    TemplateChecklistNodeId = templateChecklistId
                };

                // The new inspection has no id before this call; the Id.Value read below relies on
                // the service assigning one.
                await _inspectionService.CreateNewInspection(newInspection);

                //locations needs the inspection id.  So this is done in a separate step
                await _inspectionLogService.SaveUserLocation(newInspection.Id.Value, null,
                    InspectionLogType.Create, InspectionLogActionType.Start);

                // Returned carrying the id the service assigned.
                return newInspection;
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed Create Or Edit Inspection for structureId: '{Building.StructureId}' inspectionType:'{inspectionType}'");
            }    
        }

        public bool IsCurrentDeviceTokenMatchInspectionDeviceToken(int inspectionId)
        {
            // Loads the inspection with the second argument false and compares its device token
            // with this device's. There is no try block, so lookup failures propagate without
            // passing through HandleException.
            var device = _inspectionService.Get(inspectionId, false).DeviceToken;

            return device == _appProperties.DeviceToken;
        }

        public async Task<DeleteStructureSummary> GetDeleteBuildingSummary()
        {
            try
            {
                // Assigned inside the background lambda and read after the await, which completes
                // only once the lambda has run.
                DeleteStructureSummary messageSet = null;
                await Task.Run(() =>
                {
                    messageSet = _structureService.GetDeleteStructureSummary(Building.StructureId);
                });

                return messageSet;
            }
            catch (Exception exception)
            {
                throw HandleException(exception, $"Failed retrieving Delete message for Building with structureId:'{Building?.StructureId}'");
            }
        }

        /// <summary>
        /// Deletes the building's structure on a background thread.
        /// </summary>
        [Obsolete]
        public async Task DeleteBuilding()
        {
            try
            {
                await Task.Run(() => { _structureService.DeleteStructure(Building.StructureId); });
            }
            catch (Exception exception)
            {
                throw HandleException(exception, $"Failed Deleting Building with buildingStructureId:'{Building?.StructureId}'");
            }
        }

    public async Task<List<ChecklistNode>> GetAvailableChecklists(InspectionType inspectionType)
    {
      try
      {
        // Maps the inspection type to its template checklist type through the business rules, then
        // lists checklists of that type for this building.
        var checklistType = ChecklistBusinessRules.GetTemplateChecklistTypeForInspectionType(inspectionType);

        return await Task.Run(() =>
        {
          return _templateChecklistService.List(Building.StructureId, checklistType);
        });
      }
      catch (Exception exception)
      {
        throw HandleException(exception, $"Failed retrieving checklists for structureId:'{Building?.StructureId}'");
      }
    }

    public async Task<Issue> AddIssue()
    {
      try
      {
        // Reloads the structure so the issue takes its site, building and structure ids from the
        // stored structure rather than from the summary.
        var structure = _structureService.Get(Building.StructureId);
        var issue = new Issue
        {
          SiteStructureId = structure.SiteStructureId,
          BuildingStructureId = structure.BuildingStructureId,
          StructureId = structure.Id
        };

        await _issueService.Add(issue);
        return issue;
      }
      catch (Exception ex)
      {
        throw HandleException(ex, $"Failed to create an issue for Building or site with id {Building.StructureId}");
      }
    }
  }
}
