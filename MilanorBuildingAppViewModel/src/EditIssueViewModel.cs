/*
 * Backs a screen that shows and edits one issue together with its maintenance actions. Load
 * fetches the issue and its related records on a background thread, then checks whether the issue
 * is in the current inspection's report, then loads the actions through LoadActionsAsync, so Load
 * must run before anything that reads Issue. New actions go to the action service right away and
 * are also recorded in _actionsToAdd, so DeleteNewActions can remove them again. Actions removed
 * by id only leave the list and wait in _actionsToDelete until DeleteExtraActions deletes them.
 * The inherited Action property holds the single selected action, and it is filled only while the
 * issue has at most one action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.DAL.Template;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Translations;
using Milanor.Building.Common.Validation;
using Milanor.Common.Enums;
using Table = Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.ViewModel
{
    /// <summary>
    /// Action, AllowEdit, CurrentLogin, LocationPath, ElementPath, AvailableInterventionTeams, the
    /// job permissions, LoadInterventionTeam and HandleException are not declared here and come
    /// from EditActionViewModel.
    /// </summary>
    public class EditIssueViewModel : EditActionViewModel
    {
        private readonly IContactService _contactService;
        private readonly IIssueService _issueService;
        private readonly IActionService _actionService;
        private readonly IInterventionTeamService _interventionTeamService;
        private readonly IStructureService _structureService;
        private readonly ITemplateCheckPointService _templateCheckPointService;
        private readonly IInspectionService _inspectionService;

        private ValidationRules _validationRules;
        /// <summary>
        /// Template structure ids of the issue's location and element, worked out in Load and reset
        /// to null at the start of each Load.
        /// </summary>
        private int? _templateStructureId;
        private int? _templateElementStructureId;
        /// <summary>
        /// Inspection the screen was opened from; null means no inspection, which hides report
        /// inclusion and creation info comparisons against it.
        /// </summary>
        private int? _currentInspectionId;
        /// <summary>
        /// Set by Load; a new issue hides the delete button and cannot be resolved.
        /// </summary>
        private bool _isNew;

        /// <summary>
        /// Actions created during this session, kept so DeleteNewActions can delete them from the
        /// service again.
        /// </summary>
        private List<IssueActionSummary> _actionsToAdd;
        /// <summary>
        /// Actions removed through DeleteAction(Guid); they leave Actions at once but are deleted
        /// from the service only by DeleteExtraActions.
        /// </summary>
        private List<IssueActionSummary> _actionsToDelete;
        public bool ShowElement { get; set; }

        public EditIssueViewModel(IContactService contactService, IStructureService structureService,
            IIssueService issueService,
            ITemplateCheckPointService templateCheckPointService,
            IActionService actionService, IInterventionTeamService interventionTeamService,
            IInspectionService inspectionService, IErrorService errorService, IReadOnlyUserStoreService userStoreService)
            : base(actionService, interventionTeamService, errorService, userStoreService)
        {
            _issueService = issueService;
            _actionService = actionService;
            _interventionTeamService = interventionTeamService;
            _structureService = structureService;
            _contactService = contactService;
            _templateCheckPointService = templateCheckPointService;
            _inspectionService = inspectionService;

            Title = Localization.IssueDetails;

            // Both lists live as long as the view model; Load does not clear them.
            _actionsToAdd = new List<IssueActionSummary>();
            _actionsToDelete = new List<IssueActionSummary>();
        }

        public Table.Issue Issue { get; private set; }
        public Contact IssueCreator { get; private set; }
        public Contact IssueLastModifier { get; private set; }
        public CheckPoint TemplateCheckPoint { get; private set; }
        public Inspection Inspection { get; private set; }
        public List<IssueActionSummary> Actions { get; private set; }

        /// <summary>
        /// Permission is checked against the building structure when one is set, otherwise against
        /// the site.
        /// </summary>
        public bool CanResolveIssue
            => CurrentLogin.CheckPermission(Permission.CreateAndEditIssue, Issue.BuildingStructureId ?? Issue.SiteStructureId);

        public bool IncludedInReport { get; private set; }

        public bool CanEditElement
        {
            get
            {
                // An element can only be chosen inside a location.
                if (!Issue.StructureId.HasValue)
                    return false;
                
                // A resolved issue with no element stays locked, but a resolved issue that already
                // has an element can still return true.
                if(!IsEditable() && !Issue.ElementStructureId.HasValue)
                    return false;

                var childStructures = _structureService.ListByParent(Issue.StructureId.Value);

                // True only when the location has at least one direct child whose type is an
                // element structure type.
                return childStructures.Any(s => StructureBusinessRules.GetStructureElementTypes().Contains(s.Type));
            }
        }

        /// <summary>
        /// Shown when actions exist but none is singly selected (for example two or more), or when
        /// the user may not edit jobs.
        /// </summary>
        public bool ShowActionList =>
            (Action == null && Actions.Any()) || !HasEditJobPermission;

        /// <summary>
        /// Hidden for issues the current login created and for issues that belong to the inspection
        /// now open; an issue with no CreatedBy counts as created by someone else.
        /// </summary>
        public bool ShowIssueCreationInfo 
            => Issue.CreatedBy != CurrentLogin.Id 
                && (_currentInspectionId == null 
                || _currentInspectionId != Issue.InspectionId)
                ;

        public string IssueCreationInfo
        {
            get
            {
                // "d" is the current culture's short date pattern.
                var date = Issue.ObservationDate.ToString("d");
                // Stays empty when the issue has no inspection, so the formatted text simply
                // carries no inspection part.
                var inspectionType = "";
                if (Inspection != null)
                {
                    var translatedInspectionType = EnumTranslations.GetTranslation(Inspection.Type).ToLower();
                    inspectionType = string.Format(Localization.DuringInspectionOfType, translatedInspectionType);
                }

                // IssueCreator is null when the issue has no creator, and string.Format renders
                // the null name as empty text.
                return string.Format(Localization.IssueObserverAndInspectionInfo, IssueCreator?.FullName(), date, inspectionType);
            }
        }

        /// <summary>
        /// Example: current inspection 7 and issue recorded in inspection 3 gives true; issue
        /// recorded in inspection 7, or no current inspection, gives false.
        /// </summary>
        public bool ShowIncludeInReport 
            => _currentInspectionId != null && Issue.InspectionId != _currentInspectionId;
        public async Task Load(int issueId, int? currentInspectionId = null, bool isNew = false)
        {
            LocationPath = null;
            ElementPath = null;
            _isNew = isNew;
            _templateStructureId = null;
            _templateElementStructureId = null;
            _currentInspectionId = currentInspectionId;

            try
            {
                // The service calls here are synchronous, so they run on the thread pool as one
                // block.
                await Task.Run(() =>
                {
                    Issue = _issueService.Get(issueId);
                    if (Issue.StructureId.HasValue)
                    {
                        // LocationPath and ElementPath stay null when the issue has no location,
                        // because they were cleared above.
                        LocationPath = _structureService.GetStructurePath(Issue.StructureId);
                        Table.Structure elementStructure = Issue.ElementStructureId.HasValue ? _structureService.Get(Issue.ElementStructureId.Value) : null;
                        ElementPath = elementStructure?.Label;
                        _templateStructureId = Issue.StructureId.HasValue ? _structureService.Get(Issue.StructureId.Value).TemplateStructureId : new int?();
                        _templateElementStructureId = elementStructure?.TemplateStructureId;
                    }
                    if (Issue.CreatedBy.HasValue)
                        IssueCreator = _contactService.GetByLoginId(Issue.CreatedBy.Value);
                    if (Issue.ModifiedBy.HasValue)
                        IssueLastModifier = _contactService.GetByLoginId(Issue.ModifiedBy.Value);
                    if (Issue.TemplateCheckPointId.HasValue)
                        TemplateCheckPoint = _templateCheckPointService.Get(Issue.TemplateCheckPointId.Value);
                    if (Issue.InspectionId.HasValue)
                        Inspection = _inspectionService.Get(Issue.InspectionId.Value);
                });

                // Same test as ShowIncludeInReport; the issue counts as included when the service
                // returns a link for this inspection and issue.
                if (currentInspectionId != null && currentInspectionId != Issue.InspectionId)
                {
                    var inspectionIssue = await _issueService.GetInspectionIssue(currentInspectionId.Value, issueId);
                    IncludedInReport = inspectionIssue != null;
                }

                // Runs last because it reads Issue.Id and the issue's site or building.
                await LoadActionsAsync();
            }
            catch (Exception ex)
            {
                throw HandleException(ex,
                    $"Failed Loading issue with issueId:'{issueId}'");
            }
        }

        public async Task LoadActionsAsync()
        {
            try
            {
                await Task.Run(() =>
                {
                    // Teams come from the site when set, otherwise from the building, so one of
                    // the two ids must be present.
                    AvailableInterventionTeams = _interventionTeamService.GetAvailableInterventionTeams(Issue.SiteStructureId ?? Issue.BuildingStructureId.Value);

                    var actions = _actionService.ListByIssue(Issue.Id.Value);
                    // Each summary's team is looked up among the available teams; SingleOrDefault
                    // gives null when the team is not available and throws if two teams share an
                    // id.
                    Actions = actions.Select(a =>
                        new IssueActionSummary
                        {
                            IssueId = Issue.Id.Value,
                            Action = a,
                            InterventionTeam = AvailableInterventionTeams.SingleOrDefault(i => i.Id == a.InterventionTeamId)
                        }).ToList();

                    // Zero actions clears Action, one action selects it, and two or more leave
                    // Action as it was.
                    if (actions.Count <= 1)
                        Action = actions.SingleOrDefault();
                });
                // Runs after the background block so the team is loaded for the action just
                // selected.
                await LoadActionInterventionTeam();
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Error loading Actions for Issue with id {Issue?.Id}");
            }
        }

        /// <summary>
        /// An explicit team id wins; otherwise the default team for the action type is used, looked
        /// up by site or else building.
        /// </summary>
        public async Task<Table.Maintenance.Action> AddAction(ActionType actionType, Guid? interventionTeamId, string instructions = "")
        {
            try
            {
                // The explicit-id lookup runs on the calling thread, while the default-team lookup
                // runs on the thread pool.
                var interventionTeam = interventionTeamId != null ?
                    _interventionTeamService.Get(interventionTeamId.Value) :
                    await Task.Run(() => _interventionTeamService.GetDefaultInterventionTeamForActionType(actionType, Issue.SiteStructureId ?? Issue.BuildingStructureId.Value));

                var action = new Table.Maintenance.Action
                {
                    Type = actionType,
                    InterventionTeamId = interventionTeam?.Id,
                    Instructions = instructions
                };
                // The action is stored through the service before it enters either list, so a
                // failure here leaves both lists unchanged.
                await _actionService.Add(action, Issue.Id.Value, Issue.Guid);

                var issueActionSummary = new IssueActionSummary
                {
                    IssueId = Issue.Id.Value,
                    Action = action
                };
                // Recorded in _actionsToAdd as well as the visible list so DeleteNewActions can
                // reach it later.
                _actionsToAdd.Add(issueActionSummary);
                Actions.Add(issueActionSummary);
                //If there is more than one action it will not be set
                Action = Actions.Count > 1 ? null : action;
                await LoadActionInterventionTeam();
                return action;
            }
            catch (Exception ex)
            {
                throw HandleException(ex,
                    $"Error loading Actions for Issue with id {Issue?.Id}");
            }
        }

        /// <summary>
        /// Like AddAction, but always uses type AvisoDeMantenimiento with no team or instructions,
        /// and creates Actions if no list has been loaded yet.
        /// </summary>
        public async Task<Table.Maintenance.Action> AddNewAction()
        {
            try
            {
                if (Actions == null)
                {
                    Actions = new List<IssueActionSummary>();
                }
                var action = new Table.Maintenance.Action();
                action.Type = ActionType.AvisoDeMantenimiento;

                await _actionService.Add(action, Issue.Id.Value, Issue.Guid);
                
                var issueActionSummary = new IssueActionSummary
                {
                    IssueId = Issue.Id.Value,
                    Action = action
                };
                _actionsToAdd.Add(issueActionSummary);
                Actions.Add(issueActionSummary);
                //If there is more than one action it will not be set
                Action = Actions.Count > 1 ? null : action;
                await LoadActionInterventionTeam();
                return action;
            }
            catch (Exception ex)
            {
                throw HandleException(ex,
                    $"Error loading Actions for Issue with id {Issue?.Id}");
            }
        }

        /// <summary>
        /// Unlike the Guid overload, this deletes the selected action from the service immediately
        /// instead of queueing it.
        /// </summary>
        public async Task DeleteAction()
        {
            try
            {
                if (IsActionEditable() && (Action != null))
                {
                    await Task.Run(() => { _actionService.DeleteIssueAction(Action.Id.Value, Issue.Id.Value); });
                    // Must run before Action is cleared, because the predicate reads Action.Id.
                    Actions.RemoveAll(a => a.Action.Id == Action.Id);
                    Action = null;
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to delete Action with Id:'{Action?.Id}'");
            }
            
        }

        /// <summary>
        /// Deletes every queued removal from the service, only while actions are editable; the
        /// queue itself is not cleared.
        /// </summary>
        public async Task DeleteExtraActions()
        {
            try
            {
                if (IsActionEditable())
                {
                    foreach (var issueActionToDelete in _actionsToDelete)
                    {
                        await _actionService.Delete(issueActionToDelete.Action.Id.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to delete Action with Id:'{Action?.Id}'");
            }
            
        }
        /// <summary>
        /// Deletes every action added during this session from the service, only while actions are
        /// editable; Actions and _actionsToAdd are left as they are.
        /// </summary>
        public async Task DeleteNewActions()
        {
            try
            {
                if (IsActionEditable())
                {
                    foreach (var issueActionToDelete in _actionsToAdd)
                    {
                        await _actionService.Delete(issueActionToDelete.Action.Id.Value);
                    }
                    
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to delete Action with Id:'{Action?.Id}'");
            }

        }
        /// <summary>
        /// First throws when no action with this id is in the list, and that exception reaches
        /// HandleException.
        /// </summary>
        public async Task DeleteAction(Guid actionId)
        {
            try
            {
                _actionsToDelete.Add(Actions.First(a => a.Action.Id == actionId));
                Actions.RemoveAll(a => a.Action.Id == actionId);
                // The selection is cleared even when the removed action was not the selected one.
                Action = null;
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to delete Action with Id:'{Action?.Id}'");
            }
        }
        /// <summary>
        /// Without a single selected action there is no team to load.
        /// </summary>
        private async Task LoadActionInterventionTeam()
        {
            if (Action != null)
                await LoadInterventionTeam();
        }

        public async Task AddInterventionTeam(InterventionTeam interventionTeam)
        {
            await _interventionTeamService.Add(interventionTeam);
        }

        /// <summary>
        /// Does nothing for resolved issues; otherwise it stores the issue and then each listed
        /// action, and because UpdateAction sets Action, the last listed action ends up selected.
        /// </summary>
        public override async Task Save()
        {
            if (IsEditable())
            {
                await _issueService.Update(Issue);
                foreach (var item in Actions)
                {
                    await UpdateAction(item.Action);
                }
            }
        }

        /// <summary>
        /// IsDeleted is set locally only after the service delete returns without throwing.
        /// </summary>
        public async Task DeleteIssue()
        {
            if (IsDeleteEnabled())
            {
                await _issueService.Delete(Issue.Id.Value);
                Issue.IsDeleted = true;
            }
        }
        /// <summary>
        /// Needs both the status-based guard and the resolve permission; status and UTC resolve
        /// time are set on the issue before it is stored.
        /// </summary>
        public async Task ResolveIssue(string comment = null)
        {
            if (IsResolveEnabled() && CanResolveIssue)
            {
                Issue.Status = IssueStatus.Resolved;
                Issue.ResolvedOn = DateTime.UtcNow;
                // When viewed from another inspection, resolving also adds the issue to that
                // inspection's report.
                if(_currentInspectionId != null && _currentInspectionId != Issue.InspectionId)
                    await _issueService.IncludeInReport(_currentInspectionId.Value, Issue.Id.Value, true);
                await _issueService.Update(Issue, comment);
                
            }
        }


        /// <summary>
        /// Only issues not yet on the server, not resolved, and whose actions are all Created,
        /// Blocked or Refused can be deleted; an issue with no actions passes the action test.
        /// </summary>
        public bool IsDeleteEnabled()
        {
            var deletableActionStatuses = new[] { ActionStatusType.Created, ActionStatusType.Blocked, ActionStatusType.Refused };
            return !Issue.ExistsOnServer && Issue.Status != IssueStatus.Resolved && Actions.All(e => deletableActionStatuses.Contains(e.Action.Status));
        }

        public bool ShowDeleteButton()
        {
            return !_isNew && IsDeleteEnabled();
        }
        /// <summary>
        /// With no loaded issue, null differs from Resolved, so this returns true.
        /// </summary>
        public bool IsEditable()
        {
            return Issue?.Status != IssueStatus.Resolved;
        }

        /// <summary>
        /// An action is editable only on an editable issue, and then either when no single action
        /// is selected or when the inherited AllowEdit is true.
        /// </summary>
        public bool IsActionEditable()
        {
            return IsEditable() && (Action == null || AllowEdit);
        }

        public List<StructureType> GetStructureElementTypes()
        {
            return StructureBusinessRules.GetStructureElementTypes();
        }

        #region Validations
        /// <summary>
        /// Built once on first use; the rule reads Issue.Description through a lambda, so it checks
        /// whichever issue is loaded at validation time.
        /// </summary>
        public ValidationRules ValidationRules
        {
            get
            {
                if (_validationRules == null)
                {
                    _validationRules = new ValidationRules();
                    _validationRules.Add(new StringValidationRule(ValidationRuleType.IssueDescription.ToString(), () => Issue.Description, true));
                }
                return _validationRules;
            }
        }

        public ValidationResult Validate()
        {
            return ValidationRules.Validate(true);
        }
        #endregion

        /// <summary>
        /// Never true when IsDeleteEnabled is, so a local issue with only Created actions can be
        /// deleted but not resolved.
        /// </summary>
        public bool IsResolveEnabled()
        {
            return !_isNew && !IsDeleteEnabled() && (Issue?.Status == IssueStatus.Open || Issue?.Status == IssueStatus.InProgress);
        }

        public List<StructureType> GetAllowedStructureTypesForSelector()
        {
            return StructureBusinessRules.GetStructureTypesThatCanHaveIssues();
        }

        /// <summary>
        /// Needs a current inspection, since _currentInspectionId.Value throws without one; the
        /// local flag changes only after the service call returns without throwing.
        /// </summary>
        public async Task IncludeInReport(bool includeInReport)
        {
            try
            {
                await _issueService.IncludeInReport(_currentInspectionId.Value, Issue.Id.Value, includeInReport);
                IncludedInReport = includeInReport;
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to include/exclude issue in inspection, issueId: '{Issue?.Id}', inspectionId: '{Inspection?.Id}', include: '{includeInReport}'");
            }
        }

        public bool IsLocationEmpty()
        {
            return Issue?.StructureId == null;
        }

        public bool IsObservationEmpty()
        {
            return string.IsNullOrEmpty(Issue.Description);
        }

        /// <summary>
        /// No actions means empty, several actions never count as empty, and a single action counts
        /// as empty only while it is not selected.
        /// </summary>
        public bool IsActionEmpty()
        {
            if (Actions == null || !Actions.Any())
            {
                return true;
            }

            if (Actions.Count > 1)
            {
                return false;
            }
            return Action == null;
        }

        /// <summary>
        /// Selects the given action, then adds it when it has no Id yet and updates it otherwise.
        /// </summary>
        public async Task UpdateAction(Table.Maintenance.Action action)
        {
            try
            {
                Action = action;

                if (!action.Id.HasValue)
                {
                    await _actionService.Add(action, Issue.Id.Value, Issue.Guid);
                }
                else
                {
                    await _actionService.Update(Action);
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to update Action with Id:'{action?.Id}'");
            }
        }

        /// <summary>
        /// A null list from the service counts as zero issues, and the count is returned as an
        /// unsigned number.
        /// </summary>
        public uint DetermineNumberOfExistingIssuesForLocation(int locationId)
        {
            var issuesCountResult = _issueService.List(locationStructureId: locationId)?.Count;
            var issuesCountNonNullable = issuesCountResult ?? 0;
            return (uint) issuesCountNonNullable;
        }

        /// <summary>
        /// Needs both job permissions and a list to add to.
        /// </summary>
        public bool EnableAddNewJob()
        {
            return HasAddMultipleJobsPermission && HasEditJobPermission && Actions != null;
        }


        public void RefreshLocationPath()
        {
            // Rebuilds the path with " / " between levels, passing three false flags to the
            // structure service.
            LocationPath = _structureService.GetStructurePath( Issue.StructureId, " / ", false, false, false);
        }
    }
}
