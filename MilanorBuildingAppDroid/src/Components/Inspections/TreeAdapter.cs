/*
 * Renders a TreeDataSource as indented rows, one node per position, and tracks the single selected
 * node that gets the highlight colour and the arrow. TreeNodeViewHolder tells apart taps on the
 * row, the arrow and the actions icon: row taps go to the adapter, the others to the detail
 * handler. On a row tap the adapter first stores the new selection, then asks its selection
 * handler for OnSelected, which answers by calling NotifyItemRangeUpdated with the rows to remove
 * and insert. Both handlers are held as weak references.
 */
using Android.App;
using System;
using System.Linq;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Extensions;
using Android.Graphics;
using Android.Graphics.Drawables;
using Milanor.Building.App.Droid.Views;
using static Milanor.Building.App.Model.TreeDataSource;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.Widget;
using Android.Widget;
using Android.Content;
using Android.Content.Res;
using Range = Milanor.Building.App.Model.TreeDataSource.Range;

namespace Milanor.Building.App.Droid.Components.Inspections
{
    class TreeAdapter : RecyclerView.Adapter, ITreeNodeSelectionHandler
    {
        TreeDataSource _treeDataSource;

        public WeakReference<ITreeSelectionHandler> TreeSelectionHandler { get; set; }
        public WeakReference<ITreeNodeDetailHandler> TreeNodeDetailHandler { get; set; }
        public bool AllowEditOnTheGo { get; set; } = false;

        public TreeNode SelectedTreeNode { get; set; }

        public TreeDataSource TreeDataSource
        {
            get
            {
                return _treeDataSource;
            }
            set
            {
                _treeDataSource = value;
                // Replacing the data source resets the selection to the first node of FlatList, or
                // to null when it is empty.
                SelectedTreeNode = value.FlatList.FirstOrDefault();
            }
        }

        #region RecyclerView.Adapter methods

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            TreeNode treeNode = TreeDataSource[position];

            var viewHolder = holder as TreeNodeViewHolder;
            var selected = treeNode == SelectedTreeNode;

            var context = holder.ItemView.Context;
            // Left padding is one margin per level: base margin plus margin times (Level − 1);
            // with a margin of 16, a level-3 node gets 16 + 16 × 2 = 48. Top, right and bottom get
            // one margin.
            viewHolder.ItemView.SetPadding(GetPadding(viewHolder.ItemView.Resources) + GetPadding(viewHolder.ItemView.Resources) * (treeNode.Level - 1), GetPadding(viewHolder.ItemView.Resources), GetPadding(viewHolder.ItemView.Resources), GetPadding(viewHolder.ItemView.Resources));
            viewHolder.ItemView.Background = new ColorDrawable(GetBackgroundColorForTreeNode(context, treeNode, selected));

            // The icon name is the file name of the reference path without directory or extension,
            // prefixed with "tree_": "icons/building.png" becomes "building" and then
            // "tree_building". A slash or dot at index 0 is not treated as a separator.
            var lastSlashIndex = treeNode.IconReferencePath.LastIndexOf("/", StringComparison.Ordinal);
            var iconReferencePath = lastSlashIndex > 0 ? treeNode.IconReferencePath.Substring(lastSlashIndex + 1) : treeNode.IconReferencePath;
            var lastDotIndex = iconReferencePath.LastIndexOf(".", StringComparison.Ordinal);
            iconReferencePath = lastDotIndex > 0 ? iconReferencePath.Substring(0, lastDotIndex) : iconReferencePath;
            var treeNodeIconName = "tree_" + iconReferencePath;

            // Resource.Drawable.tree_structure is passed as the default for names that have no
            // matching drawable.
            var iconResourceId = treeNodeIconName.GetDrawableResourceId(Resource.Drawable.tree_structure);
			viewHolder.Icon.SetImageResource(iconResourceId);
            var showArrow = false;
            var showActions = false;
            // Only the selected row can show the arrow: always on phones, and on tablets only when
            // the node has a detail button.
            if (selected)
                showArrow = treeNode.WithDetailButton() == true || !context.Resources.IsTabletMode();

            // The fragment sets AllowEditOnTheGo to false in LoadView, so action icons stay hidden
            // there.
            showActions = AllowEditOnTheGo && treeNode.ShowActionButton();
            viewHolder.Arrow.Visibility = showArrow ? ViewStates.Visible : ViewStates.Gone;
            viewHolder.Actions.Visibility = showActions ? ViewStates.Visible : ViewStates.Gone;

            viewHolder.CheckIcon.Visibility = treeNode.IsMarkedAsChecked ? ViewStates.Visible : ViewStates.Gone;

            viewHolder.Label.Text = treeNode.Label;
            // The holder keeps the bound node so OnClick can report which node was tapped.
            viewHolder.TreeNode = treeNode;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.tree_icon_item, parent, false);
            return new TreeNodeViewHolder(view)
            {
                SelectionHandler = new System.WeakReference<ITreeNodeSelectionHandler>(this),
                DetailHandler = TreeNodeDetailHandler
            };
        }

        public override int ItemCount
        {
            get
            {
                // Zero until a data source has been assigned.
                return TreeDataSource?.Count ?? 0;
            }
        }

        public override long GetItemId(int position)
        {
            var treeNode = TreeDataSource[position];
            // The stable id used with HasStableIds is the node's hash code, widened to long.
            return treeNode.GetHashCode();
        }

        #endregion

        #region helper methods

        int GetPadding(Resources resources) => resources.MarginXLarge();

        Color GetBackgroundColorForTreeNode(Context context, TreeNode treeNode, bool selected)
        {
            // Selection overrides the node's own background colour.
            if (selected)
                return context.GetColorCompat(Resource.Color.selected_tree_background);
            switch (treeNode.BackgroundColor)
            {
                case TreeNode.BackgroundColorType.NotSpecified:
                return context.GetColorCompat(Resource.Color.very_light_grey);

                case TreeNode.BackgroundColorType.Urgent:
                    return context.GetColorCompat(Resource.Color.tree_background_urgent);

                default:
                    return Color.Transparent;
            }
        }

        #endregion

        #region ITreeNodeSelectionHandler methods

        public async void OnTreeNodeSelected(TreeNode treeNode)
        {
            // The selection is stored before the handler is awaited, so OnSelected already sees
            // the new node as selected.
            TreeNode previousSelectedTreeNode = SelectedTreeNode;
            SelectedTreeNode = treeNode;
            await TreeSelectionHandler.TryGetTarget().OnSelected(_treeDataSource, SelectedTreeNode, previousSelectedTreeNode);
        }

        public void NotifyItemRangeUpdated(TreeNode previousSelectedTreeNode, TreeNode selectedTreeNode, Range deleteRange, Range insertRange)
        {
            if (deleteRange != null)
            {
                // Ranges are inclusive: FirstIndex 4 to LastIndex 6 removes 3 rows. The row just
                // above the removed range is then rebound.
                NotifyItemRangeRemoved(deleteRange.FirstIndex, deleteRange.LastIndex - deleteRange.FirstIndex + 1);
                if (deleteRange.FirstIndex > 0)
                    NotifyItemChanged(deleteRange.FirstIndex - 1);
            }

            if (insertRange != null)
            {
                // Same inclusive count, e.g. FirstIndex 2 to LastIndex 2 inserts one row.
                NotifyItemRangeInserted(insertRange.FirstIndex, insertRange.LastIndex - insertRange.FirstIndex + 1);
            }

            // Both the old and the new selected rows are rebound so the highlight and the arrow
            // move; their indexes are looked up in the current data source after the range
            // changes.
            if (previousSelectedTreeNode != selectedTreeNode)
            {
                NotifyItemChanged(_treeDataSource.IndexOf(previousSelectedTreeNode));
                NotifyItemChanged(_treeDataSource.IndexOf(selectedTreeNode));
            }
        }

        #endregion
    }

    class TreeNodeViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public ImageView Icon { get; }
        public ImageView Arrow { get; }
        public ImageView Actions { get; }
        public ImageView CheckIcon { get; }

        public TextView Label { get; }

        public TreeNode TreeNode { get; set; }

        public WeakReference<ITreeNodeSelectionHandler> SelectionHandler { get; set; }

        public WeakReference<ITreeNodeDetailHandler> DetailHandler { get; set; }

        public TreeNodeViewHolder(View view) : base(view)
        {
            Label = view.FindViewById<TextView>(Resource.Id.textTitle);
            Icon = view.FindViewById<ImageView>(Resource.Id.icon);
            Arrow = view.FindViewById<ImageView>(Resource.Id.arrow);
            Actions = view.FindViewById<ImageView>(Resource.Id.actions);
            CheckIcon = view.FindViewById<ImageView>(Resource.Id.checkIcon);

            // One listener handles all three views; OnClick tells them apart by comparing the
            // clicked view.
            Arrow.SetOnClickListener(this);
            Actions.SetOnClickListener(this);
            view.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // Null-conditional calls skip handlers that were never set or have already been
            // collected.
            if (v == ItemView)
                SelectionHandler?.TryGetTarget()?.OnTreeNodeSelected(TreeNode);
            else if (v == Arrow)
                DetailHandler?.TryGetTarget()?.OnTreeNodeDetailsSelected(TreeNode);
            else if (v == Actions)
                DetailHandler?.TryGetTarget()?.OnTreeNodeActionsSelected(TreeNode, v);
        }
    }
}
