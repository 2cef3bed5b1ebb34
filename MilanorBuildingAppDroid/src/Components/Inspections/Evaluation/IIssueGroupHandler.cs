/*
 * Declares a single parameterless AddIssue callback.
 */
namespace Milanor.Building.App.Droid.Components.Inspections.Evaluation
{
    public interface IIssueGroupHandler
    {
        void AddIssue();
    }
}
