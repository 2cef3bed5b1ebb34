/*
 * Stores maintenance actions, links each one to issues through IssueAction rows, and records its
 * status history as ActionLog rows. Add writes the action, then its issue link, then a first log
 * entry. Update refuses actions already stored as Done and logs only real status changes. Delete
 * removes links and logs before the action row. The two issue-scoped deletes remove links for one
 * issue or for every issue in an element, then call Delete once no live link remains. Failures are
 * rethrown as the exception that HandleException returns.
 */
using Milanor.Building.App.Model.Lib;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.Common.Model;
using Milanor.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IAction = Milanor.Building.App.Model.Table.Maintenance.Action;

namespace Milanor.Building.App.DAL
{
	internal class ActionService : BaseService, IActionService
	{
		public ActionService(IBuildingDatabase database, IErrorService errorService) : base(database, errorService)
		{

		}

		/// <summary>
		/// The link row and the log both use action.Id after the insert, so the Id must have a
		/// value by then; otherwise .Value throws and the error is wrapped like any other.
		/// </summary>
		public async Task Add(IAction action, int issueId, Guid? issueGuid)
		{
			try
			{
				await Database.InsertAsync<IAction>(action);

				var issueAction = new IssueAction
				{
					ActionId = action.Id,
					IssueId = issueId,
					IssueGuid = issueGuid
				};
				await Database.InsertAsync<IssueAction>(issueAction);

				var id = action.Id.Value;
				// The first log entry records the status the action was created with.
				await this.AddActionLog(id, action.Status);
			}
			catch (Exception exception)
			{
				throw HandleException(exception, $"Error adding action with Id '{action?.Id}'");
			}
		}

		/// <summary>
		/// The status is compared against the stored row, not the incoming object, so a log entry
		/// is added only when the status really changes. The log is written before the action row
		/// is updated.
		/// </summary>
		public async Task Update(IAction action)
		{
			try
			{
				// Laad action uit de database
				var id = action.Id.Value;
				var dbAction = await Database.GetAsync<IAction>(id);

				// Als opgeslagen action uitgevoerd is --> exception
				if (dbAction.Status == ActionStatusType.Done)
				{
					throw new MilanorBuildingException($"Error updating action, Can't update a executed Action with action:'{dbAction?.Id}'");
				}

				// Als status verandert --> log toevoegen
				if (dbAction.Status != action.Status)
				{
					id = action.Id.Value;
					await this.AddActionLog(id, action.Status);
				}

				// Action updaten
				await Database.UpdateAsync<IAction>(action);
			}
			catch (Exception exception)
			{
				throw HandleException(exception, $"Error updating action with Id:'{action?.Id}'");
			}
		}

		/// <summary>
		/// Dependent rows go first: issue links, then logs, then the action. The action row is
		/// deleted only if a live (IsDeleted false) row exists, so a second call skips it.
		/// </summary>
		public async Task Delete(Guid actionId)
		{
			try
			{
				// Alle gerelateerde issue actions verwijderen
				var issueActions = Database.Table<IssueAction>().Where(ia => ia.ActionId == actionId && ia.IsDeleted == false).ToList();
				foreach (var issueAction in issueActions)
				{
					await Database.DeleteAsync<IssueAction>(issueAction.Id.Value);
				}

				// Alle gerelateerde action log verwijderen
				var actionLogs = Database.Table<ActionLog>().Where(al => al.ActionId == actionId && al.IsDeleted == false).ToList();
				foreach (var actionLog in actionLogs)
				{
					await Database.DeleteAsync<ActionLog>(actionLog.Id.Value);
				}

				// Action verwijderen
				var dbAction = Database.Table<Model.Table.Maintenance.Action>().Where(a => a.Id == actionId && a.IsDeleted == false).FirstOrDefault();
				if (dbAction != null)
				{
					await Database.DeleteAsync<IAction>(actionId);
				}
			}
			catch (Exception exception)
			{
				throw HandleException(exception, $"Error deleting action with Id:'{actionId}'");
			}
		}

		/// <summary>
		/// Removes the links between one action and one issue. For example, with an action linked
		/// to issues 3 and 7, removing issue 3 keeps the action alive through issue 7; a later call
		/// for 7 leaves no link, and Delete then removes the action and its logs.
		/// </summary>
		public async Task DeleteIssueAction(Guid actionId, int issueId)
		{
			try
			{
				// delete IssueAction
				var issueActionsToDelete = Database.Table<IssueAction>()
					.Where(ia => ia.ActionId == actionId && ia.IssueId == issueId && ia.IsDeleted == false).ToList();

				foreach (var issueAction in issueActionsToDelete)
				{
					await Database.DeleteAsync<IssueAction>(issueAction.Id.Value);
				}

				// geen issueActions meer voor deze action --> action verwijderen
				var issueActions = Database.Table<IssueAction>()
					.Where(ia => ia.ActionId == actionId && ia.IsDeleted == false);

				// The check runs after the loop, so it sees the remaining live links, not the ones
				// just removed.
				if (!issueActions.Any())
				{
					await Delete(actionId);
				}
			}
			catch (Exception exception)
			{
				throw HandleException(exception, $"Error deleting action with Id:'{actionId}' for issue with Id {issueId}");
			}
		}

		/// <summary>
		/// Works like DeleteIssueAction, but for all issues whose ElementStructureId matches.
		/// </summary>
		public async Task DeleteIssueActionsForActionInElement(Guid actionId, int elementStructureId)
		{
			try
			{
				// Alle issues voor dit element ophalen
				var issuesInElement = Database.Table<Issue>()
					.Where(i => i.ElementStructureId == elementStructureId && i.IsDeleted == false).ToList();

				// Alle issueActions met het opgegeven action id ophalen die effectief gekoppeld zijn aan een gekende issue
				// Laat openstaande issueActions zonder issue staan. (werkt in SQLite Nullable types niet goed)
				var issueActionsToDelete = Database.Table<IssueAction>().Where(ia => ia.ActionId == actionId && ia.IsDeleted == false)
					.ToList().Where(ia => issuesInElement.Any(i => i.Id == ia.IssueId));

				foreach (var issueAction in issueActionsToDelete)
				{
					await Database.DeleteAsync<IssueAction>(issueAction.Id.Value);
				}

				// geen issueActions meer voor deze action --> action verwijderen
				var issueActions = Database.Table<IssueAction>()
						.Where(ia => ia.ActionId == actionId && ia.IsDeleted == false);

				// If links to issues outside the element remain, the action stays.
				if (!issueActions.Any())
				{
					await Delete(actionId);
				}
			}
			catch (Exception exception)
			{
				throw HandleException(exception, $"Error deleting issueActions for actionId:'{actionId}' in element with Id {elementStructureId}");
			}
		}

		public async Task<IAction> Get(Guid actionId)
		{
			try
			{
				return await Database.GetAsync<IAction>(actionId);
			}
			catch (Exception exception)
			{
				throw HandleException(exception, $"Error retrieving action with id:'{actionId}'");
			}
		}

		/// <summary>
		/// A raw SQL join returns the actions linked to the issue through live links, skipping
		/// deleted actions and those with Cancel status. ?1 is bound to issueId.
		/// </summary>
		public List<IAction> ListByIssue(int issueId)
		{
			var query = $@"
                    SELECT action.*
                    FROM {typeof(IAction).GetSqlTableName()} action
                    JOIN {typeof(IssueAction).GetSqlTableName()} issueAction on action.Id = issueAction.ActionId
                    WHERE
                        issueAction.IssueId = ?1 AND
                        issueAction.IsDeleted = 0 AND
                        action.IsDeleted = 0 AND
                        action.Status != '{ActionStatusType.Cancel}'";
			try
			{
				return Database.Query<IAction>(query, issueId);
			}
			catch (Exception ex)
			{
				throw HandleException(ex, $"Error during getting issueActionTypes for issueId: {issueId}");
			}
		}

		/// <summary>
		/// Writes one ActionLog row per call. Its ActionId ties it to the action so that Delete can
		/// find and remove it.
		/// </summary>
		private async Task AddActionLog(Guid actionId, ActionStatusType actionStatus)
		{
			try
			{
				var actionLog = new ActionLog
				{
					ActionId = actionId,
					Status = actionStatus
				};
				await Database.InsertAsync<ActionLog>(actionLog);
			}
			catch (Exception exception)
			{
				HandleException(exception, $"Error adding ActionLog for action with Id '{actionId}' and status '{actionStatus}'");
			}
		}
	}
}
