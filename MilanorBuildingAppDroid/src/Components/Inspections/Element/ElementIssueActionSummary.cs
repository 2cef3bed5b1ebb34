using Milanor.Building.App.Model;

namespace Milanor.Building.App.Droid.Components.Inspections.Element
{
    /// <summary>
    /// One job row of the element list: the job with its issue, and the element it was added to.
    /// </summary>
    class ElementIssueActionSummary
    {
        public int ElementStructureId { get; set; }
        public IssueActionSummary IssueAction { get; set; }
    }
}
