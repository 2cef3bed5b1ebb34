/*
 * Declares a callback selecting an action by Guid within an issue id.
 */
using System;

namespace Milanor.Building.App.Droid.Interfaces
{
    public interface IIssueActionHandler
    {
        void SelectIssueAction(Guid actionId, int issueId);
    }
}
