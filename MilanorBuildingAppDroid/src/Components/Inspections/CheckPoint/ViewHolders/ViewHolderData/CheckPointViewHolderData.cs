/*
 * Pairs a check point's inspection detail with its optional parent node id, both fixed at
 * construction; CheckPointViewHolder.Load hands this object to the view.
 */
using Milanor.Building.App.Model;

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderData
{
    public class CheckPointViewHolderData : CheckPointClusterItemViewHolderData
    {
        public InspectionCheckPointDetail InspectionCheckPointDetail { get; }

        public CheckPointViewHolderData(int? parentChecklistNodeId, InspectionCheckPointDetail inspectionCheckPointDetail)
            : base(parentChecklistNodeId)
        {
            InspectionCheckPointDetail = inspectionCheckPointDetail;
        }
    }
}
