/*
 * Loads an action together with the issue it belongs to, then lets the issue be saved or the
 * action or issue be deleted. Load resolves the issue's location path, element label, template
 * structure ids and the intervention teams available on its site or building. Load must run first,
 * because the other methods read the Action, Issue and stored issue id that it sets. Saving and
 * deleting are skipped unless AllowEdit holds, and every failure goes through HandleException with
 * the relevant id and is rethrown. Validation checks only the issue title.
 */
using System;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using Milanor.Building.Common.Validation;

namespace Milanor.Building.App.ViewModel
{
    public class EditIssueActionViewModel : EditActionViewModel
    {
        private readonly IActionService _actionService;
        private readonly IInterventionTeamService _interventionTeamService;
        private readonly IIssueService              _issueService;
        private readonly IStructureService           _structureService;
        private          ValidationRules            _validationRules;
        /// <summary>
        /// Template structure ids of the issue's location and element, reset to null at the start
        /// of each Load so that an earlier issue's values are cleared even if a load fails before
        /// they are reassigned.
        /// </summary>
        private          int? _templateStructureId;
        private          int? _templateElementStructureId;
        /// <summary>
        /// Id passed to Load; Delete and DeleteIssue use it rather than Issue.Id.
        /// </summary>
        private          int  _issueId;

        public Issue Issue { get; private set; }

        public EditIssueActionViewModel(IActionService actionService, IInterventionTeamService interventionTeamService, IIssueService issueService,
                                        IStructureService structureService, IErrorService errorService, IReadOnlyUserStoreService userStoreService)
            : base(actionService, interventionTeamService, errorService, userStoreService)
        {
            _actionService           = actionService;
            _interventionTeamService = interventionTeamService;
            _issueService            = issueService;
            _structureService        = structureService;

            Title = Localization.Action;
        }

        public async Task Load(Guid actionId, int issueId)
        {
            try
            {
                // Only the action is fetched with await; the issue and structure lookups below
                // return their results directly, so they are wrapped in Task.Run to keep them off
                // the calling thread.
                Action = await _actionService.Get(actionId);

                _templateStructureId        = null;
                _templateElementStructureId = null;
                await Task.Run(() =>
                {
                    _issueId = issueId;
                    Issue    = _issueService.Get(issueId);

                    if (Issue.StructureId != null)
                        LocationPath = _structureService.GetStructurePath(Issue.StructureId, " / ", false, false, false);

                    if (Issue.ElementStructureId != null)
                        ElementPath = _structureService.Get(Issue.ElementStructureId.Value).Label;

                    _templateStructureId        = Issue.StructureId != null ? _structureService.Get(Issue.StructureId.Value).TemplateStructureId : null;
                    _templateElementStructureId = Issue.ElementStructureId != null ? _structureService.Get(Issue.ElementStructureId.Value).TemplateStructureId : null;

                    // The site id is preferred over the building id; if both are null, .Value
                    // throws InvalidOperationException, which the catch below wraps.
                    AvailableInterventionTeams = _interventionTeamService.GetAvailableInterventionTeams(Issue.SiteStructureId ?? Issue.BuildingStructureId.Value);
                });

                // Runs after the background block has finished, so Action and
                // AvailableInterventionTeams are already assigned.
                await LoadInterventionTeam();
            }
            catch (Exception e)
            {
                // HandleException returns the exception to throw, labelled with the action id.
                throw HandleException(e, $"Failed loading Action with Id:'{actionId}'");
            }
        }

        public async Task SaveIssue()
        {
            try
            {
                // When AllowEdit is false, the method returns without saving and without raising
                // an error.
                if (AllowEdit)
                    await _issueService.Update(Issue, null);
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Failed to update Issue with Id:'{Issue?.Id}'");
            }
        }

        public async Task Delete()
        {
            try
            {
                if (AllowEdit)
                {
                    // The in-memory flag is set before the service call, so it stays set even if
                    // the deletion fails. Action.Id.Value throws if the action has no id.
                    Action.IsDeleted = true;
                    await Task.Run(() =>
                    {
                        _actionService.DeleteIssueAction(Action.Id.Value, _issueId);
                    });
                }
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Failed to delete Action with Id:'{Action?.Id}'");
            }
        }

        public async Task DeleteIssue()
        {
            try
            {
                if (AllowEdit)
                {
                    // As in Delete, the issue is flagged deleted locally before the service call,
                    // which removes it by the id stored at load time.
                    Issue.IsDeleted = true;
                    await Task.Run(() =>
                    {
                        _issueService.Delete(_issueId);
                    });
                }
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Failed to delete Issue with Id:'{_issueId}'");
            }
        }

        #region Validation
        /// <summary>
        /// Validation rules.
        /// </summary>
        public ValidationRules ValidationRules => _validationRules ?? (_validationRules = new ValidationRules
                                                  {
                                                      new StringValidationRule(ValidationRuleType.Title.ToString(),
                                                                               () => Issue.Title, true)
                                                  });

        /// <summary>
        /// Validates the viewmodel applying all validation rules.
        /// </summary>
        /// <returns>The validation results.</returns>
        public ValidationResult Validate() => ValidationRules.Validate(true);
        #endregion
    }
}
