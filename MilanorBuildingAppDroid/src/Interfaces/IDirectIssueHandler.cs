/*
 * Declares a callback selecting a direct issue by id, with an isNew flag.
 */
namespace Milanor.Building.App.Droid.Interfaces
{
    public interface IDirectIssueHandler
    {
        void SelectDirectIssue(int issueId, bool isNew);
    }
}
