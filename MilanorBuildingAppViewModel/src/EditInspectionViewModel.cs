/*
 * Backs a screen for scheduling a new building inspection or editing one that is still scheduled.
 * Load must run first: it builds the list of buildings the login may inspect, loads or creates the
 * Inspection, and restores the selected building and template checklist. The screen then changes
 * SelectedBuilding, SelectedTemplateChecklist and the Inspection's fields, using the Can and
 * Enable methods to decide which inputs are editable. Save copies the selections into the
 * Inspection, validates, and then either updates the inspection or creates it.
 */
namespace Milanor.Building.App.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Milanor.Building.App.DAL;
    using Milanor.Building.App.DAL.Template;
    using Milanor.Building.App.Model;
    using Milanor.Building.App.Model.Table;
    using Milanor.Building.App.Model.Table.Template;
    using Milanor.Common.Enums;
    using Milanor.Building.Common;
    using Milanor.Building.Common.Enums;
    using Milanor.Building.Common.Model;
    using Milanor.Building.Common.Rules.Business;
    using Milanor.Building.Common.Translations;
    using Milanor.Building.Common.Validation;

    public class EditInspectionViewModel : BaseViewModel
    {
        private readonly IInspectionService _inspectionService;

        private readonly IBuildingService _buildingService;

        private readonly IAppProperties _appProperties;

        private readonly ITemplateChecklistService _templateChecklistService;

        /// <summary>
        /// Built lazily by the ValidationRules getter and then reused for every later validation.
        /// </summary>
        private ValidationRules _validationRules;

        public EditInspectionViewModel(
            IInspectionService inspectionService,
            IBuildingService buildingService,
            ITemplateChecklistService templateChecklistService,
            IAppProperties appProperties,
            IErrorService errorService,
            IReadOnlyUserStoreService userStoreService)
            : base(errorService, userStoreService)
        {
            _templateChecklistService = templateChecklistService;
            Title = Localization.Inspection;
            _appProperties = appProperties;
            _buildingService = buildingService;
            _inspectionService = inspectionService;
        }

        public Inspection Inspection { get; private set; }

        public List<ListItem<BuildingSummary>> AvailableBuildings { get; private set; }

        /// <summary>
        /// Recomputed on each read: the schedulable types from the business rules, each kept when
        /// the login has permission for it on either the selected building's structure or its site
        /// structure.
        /// </summary>
        public List<InspectionType> AvailableInspectionTypes
        {
            get
            {
                return InspectionBusinessRules
                    .GetAvailableInspectionTypesToSchedule()
                    .Where(it => _inspectionService.CheckPermissionForInspectionType(it, SelectedBuilding?.StructureId) ||
                                 _inspectionService.CheckPermissionForInspectionType(it, SelectedBuilding?.SiteStructureId)).ToList();
            }
        }

        public BuildingSummary SelectedBuilding { get; set; }

        public ChecklistNode SelectedTemplateChecklist { get; set; }

        public ValidationRules ValidationRules
        {
            get
            {
                if (_validationRules != null)
                {
                    return _validationRules;
                }

                // The rule getters read Inspection and the selections each time they validate, so
                // they follow later changes to those properties.
                _validationRules = new ValidationRules();
                _validationRules.Add(
                    new EnumValidationRule(
                        ValidationRuleType.BuildingInspectionType.ToString(),
                        () => Inspection.Type, true));

                _validationRules.Add(
                    new EnumValidationRule(
                        ValidationRuleType.BuildingAssigned.ToString(),
                        () => SelectedBuilding, true));

                _validationRules.Add(
                    new DateTimeValidationRule(
                        ValidationRuleType.BuildingInspectionDateSchedulded.ToString(),
                        () => Inspection.ScheduledOn, true) {MinimumDateTime = DateTime.Today.AddDays(-1)});

                _validationRules.Add(
                    new CustomValidationRule<ChecklistNode>(
                        ValidationRuleType.BuildingInspectionTemplateChecklist.ToString(),
                        () => SelectedTemplateChecklist,
                        ValidateTemplateChecklist));

                return _validationRules;
            }
        }

        public async Task Load(int? inspectionId)
        {
            try
            {
                await Task.Run(
                    () =>
                    {
                        // Permission is checked on the site structure when the building has one,
                        // otherwise on the building itself; the list is sorted by label.
                        var buildings = _buildingService
                            .GetBuildingsForInspection(CurrentLogin.Id.Value)
                            .Where(b => CurrentLogin.CheckPermission(PermissionBusinessRules.GetExecuteInspectionPermissions(),
                                b.SiteStructureId ?? b.StructureId)).OrderBy(b => b.Label).ToList();

                        if (inspectionId != null)
                        {
                            Title = string.Format(Localization.EditItem, Localization.Inspection);
                            Inspection = _inspectionService.Get(inspectionId.Value, false);
                            // Only scheduled inspections can be edited; any other flow status
                            // aborts the load with NotAllowedToChange, which then passes through
                            // HandleException.
                            if (Inspection.FlowStatus != InspectionFlowStatus.Scheduled)
                            {
                                throw new MilanorBuildingException($"Cannot edit a inspection with Id:'{Inspection.Id}' and flowStatus:'{Inspection.FlowStatus}'", null, ErrorType.NotAllowedToChange);
                            }

                            // An inspection holding another device's token cannot be edited here;
                            // one with no token can.
                            if (Inspection.DeviceToken != null && Inspection.DeviceToken != _appProperties.DeviceToken)
                            {
                                throw new MilanorBuildingException($"Cannot edit a inspection with Id:'{Inspection.Id}' and flowStatus:'{Inspection.FlowStatus}'", null, ErrorType.NotAllowedToChange);
                            }
                        }
                        else
                        {
                            Title = string.Format(Localization.CreateItem, Localization.Inspection);

                            Inspection = new Inspection();
                            Inspection.FlowStatus = InspectionFlowStatus.Scheduled;

                            // On a first load SelectedBuilding is still unset, so the permission
                            // check gets null structure ids. A single available type, like a
                            // single building below, is chosen automatically.
                            if (AvailableInspectionTypes.Count == 1)
                            {
                                Inspection.Type = AvailableInspectionTypes[0];
                            }

                            if (buildings.Count == 1)
                            {
                                Inspection.RootStructureId = buildings[0].StructureId;
                            }

                            // A new inspection belongs to the current login and to this device.
                            Inspection.ExecutorLoginId = CurrentLogin.Id;
                            Inspection.DeviceToken = _appProperties.DeviceToken;
                        }

                        // A RootStructureId of 0 means no building yet; otherwise SingleOrDefault
                        // leaves SelectedBuilding null when that building is not in the permitted
                        // list.
                        if (Inspection.RootStructureId != 0)
                        {
                            SelectedBuilding = buildings.SingleOrDefault(b => b.StructureId == Inspection.RootStructureId);
                        }

                        if (Inspection.TemplateChecklistNodeId != null)
                        {
                            // This has to run after SelectedBuilding is set, because without a
                            // building the checklist list is empty.
                            SelectedTemplateChecklist = GetChecklistsForInspection()
                                .SingleOrDefault(c => c.Id == Inspection.TemplateChecklistNodeId);
                        }

                        AvailableBuildings = buildings.Select(
                            b => new ListItem<BuildingSummary> {Label = b.Label, Value = b}).ToList();
                    });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed Loading EditInspectionViewModel with inspectionId:'{inspectionId}'");
            }
        }

        public async Task<ValidationResult> Save()
        {
            try
            {
                // Selections are copied into Inspection first; this happens even when validation
                // then fails.
                MapViewModel();
                var validationResult = ValidationRules.Validate(false);
                // An invalid result is returned to the caller without saving anything.
                if (!validationResult.IsValid)
                {
                    return validationResult;
                }

                // An inspection loaded without a device token is given this device's token when
                // saved.
                if (Inspection.DeviceToken == null)
                {
                    Inspection.DeviceToken = _appProperties.DeviceToken;
                }

                // A null Id marks an inspection created by Load; updates run on a background
                // thread, while creation awaits the service's own task.
                if (Inspection.Id != null)
                {
                    await Task.Run(() => { _inspectionService.Update(Inspection); });
                }
                else
                {
                    await _inspectionService.CreateNewInspection(Inspection);
                }

                return validationResult;
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed saving EditInspectionViewModel with inspectionId:'{Inspection?.Id}'");
            }
        }

        public bool CanEditBuilding()
        {
            // The building and the type are fixed once the inspection exists.
            return Inspection.Id == null;
        }

        public bool CanEditChecklist()
        {
            // Requires a new inspection, a chosen building and an inspection type that uses
            // checklists.
            return Inspection.Id == null && SelectedBuilding != null && ChecklistBusinessRules.IsChecklistInspection(Inspection.Type);
        }

        public bool EnableEditBuilding()
        {
            // Needs Load to have filled AvailableBuildings; with a single building there is
            // nothing to choose.
            return CanEditBuilding() && AvailableBuildings.Count > 1;
        }

        public bool CanEditInspectionType()
        {
            return Inspection.Id == null;
        }

        public bool EnableEditInspectionType()
        {
            return AvailableInspectionTypes.Count > 1 && CanEditInspectionType();
        }

        private List<ChecklistNode> GetChecklistsForInspection()
        {
            // Returns an empty list when the type uses no checklists or no building is selected.
            if (!ChecklistBusinessRules.IsChecklistInspection(Inspection.Type) || SelectedBuilding == null)
            {
                return new List<ChecklistNode>();
            }

            // Templates are listed for the selected building's structure and for the checklist
            // type derived from the inspection type.
            var checklistType = ChecklistBusinessRules.GetTemplateChecklistTypeForInspectionType(Inspection.Type);
            return _templateChecklistService.List(SelectedBuilding.StructureId, checklistType);
        }

        public List<ListItem<ChecklistNode>> AvailableChecklists()
        {
            var checklists = GetChecklistsForInspection();

            // Side effect: a single available checklist becomes the selection.
            if (checklists.Count == 1)
            {
                SelectedTemplateChecklist = checklists[0];
            }

            return checklists.Select(c => new ListItem<ChecklistNode> {Label = c.Label, Value = c}).ToList();
        }

        private void MapViewModel()
        {
            // For an existing inspection CanEditBuilding and CanEditChecklist are false, so the
            // loaded building and checklist ids are kept.
            if (SelectedBuilding != null && CanEditBuilding())
            {
                Inspection.RootStructureId = SelectedBuilding.StructureId;
            }

            if (SelectedTemplateChecklist != null && CanEditChecklist())
            {
                Inspection.TemplateChecklistNodeId = SelectedTemplateChecklist.Id;
            }
        }

        private ValidationResult ValidateTemplateChecklist(ChecklistNode checklist)
        {
            var result = new ValidationResult();
            // A checklist is required only for inspection types that use checklists; for other
            // types the result carries no error.
            if (checklist == null && ChecklistBusinessRules.IsChecklistInspection(Inspection.Type))
            {
                result.Add("SelectedTemplateChecklist is required.");
            }

            return result;
        }

        public bool ShowTemplateChecklistPicker()
        {
            // Unlike CanEditChecklist, this does not require a new inspection, so an existing
            // checklist inspection still shows the picker.
            return SelectedBuilding != null && ChecklistBusinessRules.IsChecklistInspection(Inspection.Type);
        }
    }
}
