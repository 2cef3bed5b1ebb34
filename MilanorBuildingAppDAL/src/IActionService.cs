/*
 * Declares the operations on maintenance actions: adding one to an issue, updating, deleting it or
 * only its issue links, and listing by issue.
 */
using Milanor.Building.App.Model.Table.Maintenance;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Action = Milanor.Building.App.Model.Table.Maintenance.Action;

namespace Milanor.Building.App.DAL
{
    public interface IActionService
    {
        Task Add(Action action, int issueId, Guid? issueGuid);
        Task Update(Action action);
        Task Delete(Guid actionId);
        Task DeleteIssueAction(Guid actionId, int issueId);
        Task DeleteIssueActionsForActionInElement(Guid actionId, int elementStructureId);
        Task<Action> Get(Guid actionId);
        List<Action> ListByIssue(int issueId);
    }
}
