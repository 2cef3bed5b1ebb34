/*
 * Base class for the action edit screens. It holds the action, its intervention team, the team
 * choices and the display paths, which subclasses fill through internal setters. AllowEdit guards
 * every change: the action must be loaded, its status must be Open or ToBePlanned, and the login
 * must have the EditJob permission. When AllowEdit is false, Save and AssignInterventionTeam do
 * nothing and report no error. LoadInterventionTeam resolves the team from the action's team id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Action = Milanor.Building.App.Model.Table.Maintenance.Action;


namespace Milanor.Building.App.ViewModel
{
    public abstract class EditActionViewModel : BaseViewModel
    {
        private readonly IActionService _actionService;
        private readonly IInterventionTeamService _interventionTeamService;

        public Action Action { get; internal set; }
        public InterventionTeam InterventionTeam { get; internal set; }
        public List<InterventionTeam> AvailableInterventionTeams { get; internal set; }
        public string LocationPath { get; internal set; }
        public string ElementPath { get; internal set; }

        public bool AllowEdit
        {
            get
            {
                // Example: an action with status ToBePlanned and a login with EditJob is editable;
                // any status other than Open or ToBePlanned is read-only.
                return 
                    Action != null &&
                    (Action.Status == ActionStatusType.Open || Action.Status == ActionStatusType.ToBePlanned) && 
                    HasEditJobPermission;
            }
        }

        /// <summary>
        /// Checked on each read rather than cached.
        /// </summary>
        public bool HasEditJobPermission => CurrentLogin.CheckPermission(Permission.EditJob);

        public bool HasAddMultipleJobsPermission => CurrentLogin.CheckPermission(Permission.AddMultipleJobs);

        public EditActionViewModel(IActionService actionService, IInterventionTeamService interventionTeamService, IErrorService errorService, IReadOnlyUserStoreService userStoreService) : base(errorService, userStoreService)
        {
            _actionService = actionService;
            _interventionTeamService = interventionTeamService;

            Title = Localization.Action;
        }

        /// <summary>
        /// Retrieve <see cref="InterventionTeam"/> from database by using the InterventionTeamId listed in <see cref="Action"/>
        /// </summary>
        internal async Task LoadInterventionTeam()
        {
            try
            {
                // A null Action or a null team id gives a null team without calling the service.
                await Task.Run(() => InterventionTeam = Action?.InterventionTeamId == null ? null : _interventionTeamService.Get(Action.InterventionTeamId.Value));
                if (InterventionTeam != null)
                {
                    AssignInterventionTeam(InterventionTeam.Id);
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed loading InterventionTeam. ActionId:'{Action.Id}', ActionType: '{Action.Type}'");
            }
        }

        /// <summary>
        /// Update <see cref="Action"/> properties in database
        /// </summary>
        public virtual async Task Save()
        {
            try
            {
                // When editing is not allowed, the method returns without saving and without an
                // error.
                if (AllowEdit)
                {
                    await _actionService.Update(Action);
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to update Action with Id:'{Action?.Id}'");
            }
        }

        /// <summary>
        /// Assign <see cref="InterventionTeam"/> to <see cref="Action"/>.<para/>
        /// No persistant operations
        /// </summary>
        public void AssignInterventionTeam(Guid? interventionTeamId)
        {
            // With AllowEdit false the team id stays as it was, and nothing is written to storage
            // either way.
            if (AllowEdit)
            {
                Action.InterventionTeamId = interventionTeamId;
            }
        }
    }
}
