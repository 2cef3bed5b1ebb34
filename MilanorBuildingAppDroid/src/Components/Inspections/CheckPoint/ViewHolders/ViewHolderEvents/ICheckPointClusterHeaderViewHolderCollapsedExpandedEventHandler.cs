/*
 * Declares a callback for a checklist cluster header that carries the new collapsed state (true or
 * false) together with the checklist node id of that header, so one method covers both collapsing
 * and expanding.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Model;
using Android.Widget;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderEvents;

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderEvents
{
    public interface ICheckPointClusterHeaderViewHolderCollapsedExpandedEventHandler
    {
        void OnCollapsedExpanded(bool collapsed, int clusterHeaderChecklistNodeId);
    }
}
