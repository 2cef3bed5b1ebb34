/*
 * Carries one issue summary into a check point row, alongside the parent checklist node id that
 * the base class keeps; the issue is set once at construction.
 */
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderData;
using Milanor.Building.App.Model;

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint
{
    class CheckPointIssueViewHolderData
        : CheckPointClusterItemViewHolderData
    {
        public IssueSummary Issue { get; }

        public CheckPointIssueViewHolderData(int? parentCheckListNodeId, IssueSummary issue) : base(parentCheckListNodeId)
        {
            Issue = issue;
        }
    }
}
