/*
 * Declares update and delete callbacks, each taking a nullable issue id.
 */
using Milanor.Building.Common.Model;

namespace Milanor.Building.App.Droid.Interfaces
{
    public interface IIssueEditHandler
    {
        void OnIssueUpdated(int? id);

        void OnIssueDeleted(int? id);
    }
}
