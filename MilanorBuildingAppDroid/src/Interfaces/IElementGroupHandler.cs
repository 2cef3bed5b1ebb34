/*
 * Extends IElementActionHandler with two callbacks, each pairing an action Guid with an issue id.
 */
using System;

namespace Milanor.Building.App.Droid.Interfaces
{
    public interface IElementGroupHandler : IElementActionHandler
    {
        void OnIssueActionAdded(Guid actionId, int issueId);
        void OnNewElementAction(Guid actionId, int issueId);
    }
}
