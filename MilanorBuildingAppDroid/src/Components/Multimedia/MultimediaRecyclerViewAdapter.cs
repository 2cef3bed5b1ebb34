/*
 * Shows multimedia thumbnails in a RecyclerView, loading each image with Glide and marking videos
 * with a play icon. The adapter owns the item list and gives its click event and drag handler to
 * each view holder it creates. A holder reports a click with the position it was last bound to.
 * When sorting is on, it asks the drag handler to start a drag on touch-down. Swap reorders the
 * shared list for dragging.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using BumpTech.GlideLib;
using BumpTech.GlideLib.Requests;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Components.Structures;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Extensions;
using Milanor.Common.Culture;
using Milanor.Common.Enums;

namespace Milanor.Building.App.Droid.Components.Multimedia
{
    class MultimediaRecyclerViewAdapter : DragableRecyclerViewAdapter
    {
        /// <summary>
        /// May be null, in which case ItemCount is zero.
        /// </summary>
        private IList<Multimedium> _items;

        public event EventHandler<int> ItemClickEventHandler;
        public WeakReference<IDragHandler> DragHandler { get; set; }
        public bool IsIssueMedia { get; set; }
        public int MediaSize { get; set; }
        public bool IsSortable { get; set; } = true;

        public IList<Multimedium> Items
        {
            get => _items;
            set
            {
                // Assigning a new list triggers a full rebind, but changes made inside the
                // existing list are not seen here.
                _items = value;
                NotifyDataSetChanged();
            }
        }

        public override int ItemCount => _items?.Count ?? 0;

        /// <summary>
        /// Holders of any other type are left untouched.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (!(holder is MultimediumThumbnailViewHolder viewHolder))
                return;

            viewHolder.IsSortable = this.IsSortable;

            Multimedium currentItem = _items[position];

            viewHolder.ItemIndex = position;
            viewHolder.CommentTextView.Text = currentItem.Comment;
            // Blank comments stay assigned but are hidden with alpha 0, so the text view keeps its
            // layout space.
            viewHolder.CommentTextView.Alpha = (float)(string.IsNullOrWhiteSpace(currentItem.Comment) ? 0 : 1);

            // && binds tighter than ||, so the image is cleared when there is no file, or when
            // both paths are empty. Clearing matters because holders are recycled and would
            // otherwise keep the previous item's picture.
            if (!currentItem.HasFile || string.IsNullOrEmpty(currentItem.LocalFilePath) && string.IsNullOrEmpty(currentItem.VideoSnapshotLocalFilePath))
            {
                viewHolder.ImageView.SetImageDrawable(null);
            }
            else
            {
                // The snapshot path is used whenever it is not null. Thumbnail(0.2f) first shows a
                // copy at a fifth of full size. Memory and disk caching are both switched off, so
                // each bind reads the file again.
                Glide.With(holder.ItemView.Context).Load(currentItem.VideoSnapshotLocalFilePath ?? currentItem.LocalFilePath)
                    .Thumbnail(0.2f)
                    .Apply(RequestOptions.SkipMemoryCacheOf(true))
                    .Apply(RequestOptions.DiskCacheStrategyOf(BumpTech.GlideLib.Load.Engines.DiskCacheStrategy.None))
                    .Into(viewHolder.ImageView);

                // Issue media get a square container of MediaSize by MediaSize, but only when a
                // file is shown.
                if (IsIssueMedia)
                {
                    ViewGroup.LayoutParams layoutParams = viewHolder.ThumbnailContainer.LayoutParameters;
                    layoutParams.Width = MediaSize;
                    layoutParams.Height = MediaSize;
                    viewHolder.ThumbnailContainer.LayoutParameters = layoutParams;
                }
            }

            // Invisible rather than Gone keeps the icon's space in the layout.
            viewHolder.PlayIconView.Visibility = currentItem.Type == MultimediumType.Video ? ViewStates.Visible : ViewStates.Invisible;
        }

        /// <summary>
        /// Holders receive the adapter's click handler and drag handler as they are at creation.
        /// Later changes to ItemClickEventHandler or DragHandler do not reach holders that already
        /// exist.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new MultimediumThumbnailViewHolder(parent)
            {
                ClickEventHandler = ItemClickEventHandler,
                DragHandler = this.DragHandler
            };
        }

        /// <summary>
        /// Exchanges the two entries in Items directly. It raises no change notification itself.
        /// </summary>
        public override void Swap(int fromPosition, int toPosition)
        {
            Multimedium temp = Items[fromPosition];
            Items[fromPosition] = Items[toPosition];
            Items[toPosition] = temp;
        }
    }

    /// <summary>
    /// Inflates thumbnail_item, raises ClickEventHandler with the bound index on click, and asks
    /// the drag handler to start a drag when a touch begins.
    /// </summary>
    class MultimediumThumbnailViewHolder : RecyclerView.ViewHolder, View.IOnTouchListener
    {
        private EventHandler<int> _clickEventHandler;

        /// <summary>
        /// Null until the adapter binds the holder; reading ItemIndex before then throws.
        /// </summary>
        private int? _itemIndex;

        public ImageView ImageView { get; }
        public ImageView PlayIconView { get; }
        public TextView CommentTextView { get; }
        public CardView ThumbnailContainer { get; }
        public WeakReference<IDragHandler> DragHandler { get; set; }
        public bool IsSortable { get; set; }

        /// <summary>
        /// Prevents ItemViewOnClick from being subscribed twice when ClickEventHandler is
        /// reassigned.
        /// </summary>
        private bool _clickHandlerAdded = false;

        public MultimediumThumbnailViewHolder(ViewGroup parent)
            : base(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.thumbnail_item, parent, false))
        {
            ThumbnailContainer = ItemView.FindViewById<CardView>(Resource.Id.cardView);
            ImageView = ItemView.FindViewById<ImageView>(Resource.Id.thumbnail_image_view);
            PlayIconView = ItemView.FindViewById<ImageView>(Resource.Id.list_item_play_image_view);
            CommentTextView = ItemView.FindViewById<TextView>(Resource.Id.thumbnail_comment_text_view);

            ItemView.SetOnTouchListener(this);
        }

        public int ItemIndex
        {
            get
            {
                if (!_itemIndex.HasValue)
                {
                    throw new Exception("ItemIndex is not assigned");
                }

                return _itemIndex.Value;
            }

            set => _itemIndex = value;
        }

        /// <summary>
        /// Assigning null makes the item view unclickable but keeps the Click subscription;
        /// ItemViewOnClick then invokes nothing.
        /// </summary>
        public EventHandler<int> ClickEventHandler
        {
            get { return _clickEventHandler; }

            set
            {
                _clickEventHandler = value;

                if (_clickEventHandler != null)
                    EnsureClickHandlerAdded();
                else
                    ItemView.Clickable = false;
            }
        }

        /// <summary>
        /// Removes the click subscription before the view holder is released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing the request hands the bitmap back to Glide, which owns and may reuse it.
                ItemView.Click -= ItemViewOnClick;
                Glide.With(ItemView.Context).Clear(ImageView);
            }

            base.Dispose(disposing);
        }

        private void EnsureClickHandlerAdded()
        {
            if (_clickHandlerAdded)
                return;

            _clickHandlerAdded = true;

            ItemView.Click += ItemViewOnClick;
        }

        /// <summary>
        /// Sends this holder as the sender and the index from the most recent bind.
        /// </summary>
        private void ItemViewOnClick(object sender, EventArgs eventArgs)
        {
            ClickEventHandler?.Invoke(this, ItemIndex);
        }

        /// <summary>
        /// Returning false lets the touch carry on to normal click handling, so a tap can start a
        /// drag and still raise Click. If the weakly held drag handler is gone, nothing happens.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down && IsSortable)
            {
                this.DragHandler?.TryGetTarget()?.OnDrag(this);
            }
            return false;
        }
    }
}
