/*
 * Base for item data under a check list cluster, holding the optional id of the parent node, which
 * is fixed at construction.
 */
namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderData
{
    public abstract class CheckPointClusterItemViewHolderData
    {
        public int? ParentChecklistNodeId { get; }

        protected CheckPointClusterItemViewHolderData(int? parentChecklistNodeId)
        {
            ParentChecklistNodeId = parentChecklistNodeId;
        }
    }
}
