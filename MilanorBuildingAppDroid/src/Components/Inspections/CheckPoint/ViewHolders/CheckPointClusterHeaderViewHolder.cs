/*
 * Binds a cluster header row of a check point list to its data and handles two kinds of tap. Load
 * copies title, styling, margins, level-based indent and statistics from the data object onto the
 * header view. Tapping the row flips the collapsed flag on both view and data and reports the new
 * state, with the node id, to a weakly held handler. Tapping the info icon opens a dialog with the
 * section's comment and multimedia, and UpdateValues refreshes the counters without a full Load.
 */
using System;
using System.Linq;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderData;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderEvents;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders
{
    internal class CheckPointClusterHeaderViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private readonly CheckPointClusterHeaderView _view;
        private CheckPointClusterHeaderViewHolderData _data;
        /// <summary>
        /// Left padding read from the new view; Load uses it as the per-level indent unit when the
        /// data gives no Indent.
        /// </summary>
        private readonly int _basePaddingLeft;

        public CheckPointClusterHeaderViewHolderData Data
        {
            get => _data;
            set => _data = value;
        }

        public WeakReference<ISectionTitleDetailEventHandler> SectionTitleDetailEventHandler { get; set; }
        public WeakReference<ICheckPointClusterHeaderViewHolderCollapsedExpandedEventHandler> CheckPointClusterHeaderViewHolderCollapsedExpandedEventHandler { get; set; }

        public CheckPointClusterHeaderViewHolder(ViewGroup parent) : base(new CheckPointClusterHeaderView(parent.Context))
        {
            _view = (CheckPointClusterHeaderView)ItemView;
            _basePaddingLeft = _view.PaddingLeft;
            _view.SetOnClickListener(this);
            _view.InfoIcon.SetOnClickListener(this);
        }

        public void Load(CheckPointClusterHeaderViewHolderData viewHolderData)
        {
            _data = viewHolderData;
            // The icon is shown only for a non-blank comment or at least one multimedia item; null
            // Multimedia counts as none.
            _view.ShowInfoIcon = !string.IsNullOrWhiteSpace(_data.Comment) ||
                                 _data.Multimedia?.Any() == true;
            _view.IsCollapsed = viewHolderData.IsCollapsed;
            _view.Text = _data.Title;
            _view.BackgroundResource = _data.BackgroundColorResource;
            _view.SetMargins(null, GetResourcePixelSize(_data.MarginTop), null, GetResourcePixelSize(_data.MarginBottom));
            
            // Indent is multiplied by NodeLevel, so an indent resource of 16 px at level 3 gives
            // 48 px; level 0 gives 0 whatever the indent.
            _view.SetPadding(
                (GetResourcePixelSize(_data.Indent) ?? _basePaddingLeft) * _data.NodeLevel,
                _view.PaddingTop,
                _view.PaddingRight,
                _view.PaddingBottom);
            
            // Falls back to the medium text dimension when no TextSize resource is given.
            _view.TextSize = GetResourcePixelSize(_data.TextSize) ?? ItemView.Context.Resources.TextMedium();
            
            // Only level 1 headers show filled/total counts. Other levels hide them explicitly,
            // because a recycled holder may still show counts from an earlier level 1 row.
            if (_data.NodeLevel == 1)
            {
                _view.ShowCheckPointStatistics(_data.FilledInCheckPointCount, _data.TotalCheckPointCount);
            }
            else
            {
                _view.HideCheckPointStatistics();
            }

            // Height changes only when a resource is given; otherwise a recycled holder keeps the
            // height from its previous Load.
            var height = GetResourcePixelSize(_data.Height);
            if (height != null)
            {
                _view.LayoutParameters.Height = height.Value;
            }
        }

        /// <summary>
        /// Turns an optional dimension resource id into pixels; a null id gives null, so callers
        /// can apply their fallback with ??.
        /// </summary>
        private int? GetResourcePixelSize(int? resId)
        {
            return resId == null ? default(int?) : ItemView.Context.Resources.GetDimensionPixelSize(resId.Value);
        }

        private void OnCollapsedExpanded(object sender, EventArgs e)
        {
            _view.IsCollapsed = !_view.IsCollapsed;
            _data.IsCollapsed = !_data.IsCollapsed;
            CheckPointClusterHeaderViewHolderCollapsedExpandedEventHandler?.TryGetTarget()?.OnCollapsedExpanded(_view.IsCollapsed, _data.CheckListNode.Id.Value);
            
        }

        public void OnClick(View v)
        {
            if (v == _view)
            {
                // View and data flags are both toggled so a later Load of the same data shows the
                // same state. The node's Id must have a value, or .Value throws.
                _view.IsCollapsed = !_view.IsCollapsed;
                _data.IsCollapsed = !_data.IsCollapsed;
                CheckPointClusterHeaderViewHolderCollapsedExpandedEventHandler?.TryGetTarget()?.OnCollapsedExpanded(_view.IsCollapsed, _data.CheckListNode.Id.Value);
            }
            else if (v == _view.InfoIcon)
            {
                // Passes the same weak handler on to the details view inside the dialog.
                new AlertDialog.Builder(ItemView.Context)
                    .SetView(new SectionTitleDetailsView(ItemView.Context)
                    {
                        Comment = _data.Comment,
                        Multimedia = _data.Multimedia,
                        SectionTitleDetailHandler = SectionTitleDetailEventHandler
                    })
                    .Show();
            }
        }

        /// <summary>
        /// Stores the counts in the data so they survive rebinding, and shows them whatever the
        /// NodeLevel.
        /// </summary>
        public void UpdateValues(int total, int evaluated)
        {
            _data.TotalCheckPointCount = total;
            _data.FilledInCheckPointCount = evaluated;
            _view.ShowCheckPointStatistics(_data.FilledInCheckPointCount, _data.TotalCheckPointCount);
        }
    }
}
