/*
 * Shows a list of tree nodes as structure rows. A row's checkbox is enabled only when the node's
 * structure type is in PickTypes. Each bind resets the row to multi-select and unchecked.
 * Assigning TreeNodes resets the animation position. The NotifyDataSetChanged overload records the
 * slide direction and whether to animate, so rows slide in the first time they are bound after a
 * reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.Droid.Components.Structures
{
    public class StructureSelectorAdapter : RecyclerView.Adapter
    {
        #region Variables

        private List<TreeNode> _treeNodes;

        #endregion

        #region Properties

        public List<TreeNode> TreeNodes
        {
            get => _treeNodes;
            set
            {
                _treeNodes = value;
                // Resetting to -1 lets every row of the new list animate again, starting at
                // position 0.
                _lastposition = -1;
            }
        }

        public WeakReference<IStructureSelectorViewHolderHandler> Handler { get; set; }

        public List<StructureType> PickTypes { get; internal set; }

        #endregion

        #region Funcitons

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = TreeNodes[position];
            var viewHolder = holder as StructureSelectorViewHolder;
            viewHolder.TreeNode = item;
            viewHolder.IsMultiSelect = true;
            // Each node must be a StructureTreeNode, and PickTypes must be set before the first
            // bind. A null PickTypes throws here.
            viewHolder.SetCheckedEnabled(PickTypes.Contains((item as StructureTreeNode).Type));
            // Checked state is not stored per position, so every bound row, recycled or not,
            // starts unchecked.
            viewHolder.SetChecked(false);
            SetAnimation(viewHolder.ItemView, position);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.structure_selector_item, parent, false);
            return new StructureSelectorViewHolder(view)
            {
                StructureSelectorViewHolderHandler = Handler,
            };
        }

        /// <summary>
        /// The animation is cleared when a row leaves the window, so a recycled view does not bring
        /// a running slide into its next position.
        /// </summary>
        public override void OnViewDetachedFromWindow(Java.Lang.Object holder)
        {
            var item = holder as StructureSelectorViewHolder;
            item.ItemView.ClearAnimation();
            base.OnViewDetachedFromWindow(holder);
        }

        /// <summary>
        /// A null list gives 0 rows.
        /// </summary>
        public override int ItemCount => TreeNodes?.Count ?? 0;

        #endregion

        #region Animation

        private bool _navigateBack = false;
        private bool _animate = false;
        private int _lastposition = -1;

        /// <summary>
        /// This hides the base method with new rather than overriding it. A call made through a
        /// RecyclerView.Adapter reference skips it and keeps the old flags.
        /// </summary>
        public new void NotifyDataSetChanged(bool navigateBack = false, bool animate = true)
        {
            _navigateBack = navigateBack;
            _animate = animate;
            base.NotifyDataSetChanged();
        }

        private void SetAnimation(View view, int position)
        {
            // Only positions past the highest animated so far slide in. After positions 0 to 5 are
            // bound, scrolling back to 3 shows no animation, and binding 6 animates it and moves
            // the mark to 6.
            if (_animate && position > _lastposition)
            {
                var animation = Android.Views.Animations.AnimationUtils.LoadAnimation(view.Context,
                    _navigateBack ? Android.Resource.Animation.SlideInLeft : Resource.Animation.PushLeftIn);
                view.StartAnimation(animation);
                _lastposition = position;
            }
        }

        #endregion
    }
}
