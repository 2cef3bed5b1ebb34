/*
 * Edits one action as it is seen from a single element, where the same action is shared by several
 * issues. Load fetches the action, then the element label, the location path, the intervention
 * teams of the element's building and every issue carrying the action, and then resolves the
 * assigned team. Changes to type and urgency are written to Action and copied into each issue's
 * own copy of that action. Delete runs only when the inherited AllowEdit allows it, and Save comes
 * from the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.Common.Enums;
using Milanor.Common.Enums;

namespace Milanor.Building.App.ViewModel
{
    public class EditActionElementViewModel : EditActionViewModel
    {
        private readonly IActionService _actionService;
        private readonly IInterventionTeamService _interventionTeamService;
        private readonly IIssueService _issueService;
        private readonly IStructureService _structureService;

        /// <summary>
        /// Stored by Load so that Delete removes issue actions for this element only.
        /// </summary>
        private int _elementStructureId;

        public List<IssueSummary> AllIssues { get; private set; }

        public EditActionElementViewModel(IActionService actionService, IInterventionTeamService interventionTeamService, IIssueService issueService, IStructureService structureService, IErrorService errorService, IReadOnlyUserStoreService userStoreService) : base(actionService, interventionTeamService, errorService, userStoreService) 
        {
            _actionService = actionService;
            _interventionTeamService = interventionTeamService;
            _issueService = issueService;
            _structureService = structureService;

            Title = Common.Translations.Localization.Action;
        }

        public async Task Load(Guid actionId, int structureId, int elementStructureId)
        {
            try
            {
                Action = await _actionService.Get(actionId);
                await Task.Run(() =>
                {
                    _elementStructureId = elementStructureId;
                    var elementStructure = _structureService.Get(elementStructureId);
                    ElementPath = elementStructure.Label;
                    LocationPath = _structureService.GetStructurePath(structureId, " / ");
                    // The element must have a BuildingStructureId; otherwise .Value throws and the
                    // catch below wraps the exception.
                    AvailableInterventionTeams = _interventionTeamService.GetAvailableInterventionTeams(elementStructure.BuildingStructureId.Value);
                    // The list is filtered by actionId, so it holds the issues that carry this
                    // action.
                    AllIssues = _issueService.List(null, null, true, null, null, actionId);
                });

                // Runs after the block above because it reads the Action loaded at its start.
                await LoadInterventionTeam();
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed loading Action with Id:'{actionId}'");
            }
        }

        public async Task Delete()
        {
            try
            {
                if (AllowEdit)
                {
                    // Marks the in-memory Action as deleted. The service call then removes its
                    // issue actions for this element.
                    Action.IsDeleted = true;
                    await Task.Run(() => _actionService.DeleteIssueActionsForActionInElement(Action.Id.Value, _elementStructureId));
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to delete Action with Id:'{Action?.Id}'");
            }
        }

        public void UpdateActionType(ActionType actionType)
        {
            Action.Type = actionType;
            // Single throws unless every issue in AllIssues holds exactly one action with this Id.
            // The same rule applies in UpdateUrgency.
            AllIssues.ForEach(i => i.Actions.Single(a => a.Id == Action.Id).Type = actionType);
        }

        public void UpdateUrgency(UrgencyType? urgency)
        {
            Action.Urgency = urgency;
            AllIssues.ForEach(i => i.Actions.Single(a => a.Id == Action.Id).Urgency = urgency);
        }
    }
}
