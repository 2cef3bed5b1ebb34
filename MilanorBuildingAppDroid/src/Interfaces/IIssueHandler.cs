/*
 * Declares a callback selecting an issue by id, with an isNew flag.
 */
namespace Milanor.Building.App.Droid.Interfaces
{
    public interface IIssueHandler
    {
        void SelectIssue(int issueId, bool isNew);
    }
}
