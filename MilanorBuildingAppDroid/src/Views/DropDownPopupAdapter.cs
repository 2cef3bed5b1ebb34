/*
 * Feeds a list of ListItem values into a RecyclerView popup. The adapter inflates one row layout
 * per holder, binds each item's label with a fixed done icon and gives each new holder the
 * adapter's current handler reference. A tap is routed by the holder, not the adapter, to the
 * handler's OnItemSelect with the bound item's value.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.Common;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Views
{
    public class DropDownPopupAdapter<T> : RecyclerView.Adapter
    {
        public List<ListItem<T>> Items { get; set; }
        /// <summary>
        /// Held weakly so the popup does not keep the handler alive; once it is collected, taps are
        /// silently dropped.
        /// </summary>
        public WeakReference<IListItemHandler<T>> Handler { get; set; }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = Items[position];
            // The cast holds because every holder comes from OnCreateViewHolder below.
            var listViewHolder = (ListViewPopupItemWithIconViewHolder<T>) holder;
            listViewHolder.ListItem = item;
            listViewHolder.SetIcon(Resource.Drawable.ic_done);
            listViewHolder.SetText(item.Label);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView =
                LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_view_popup_with_icon, parent, false);

            // The handler is copied when the holder is created, so replacing the adapter's Handler
            // later does not reach holders that already exist.
            return new ListViewPopupItemWithIconViewHolder<T>(itemView) {Handler=Handler};
        }

        /// <summary>
        /// A null Items list shows as empty instead of throwing.
        /// </summary>
        public override int ItemCount => Items?.Count ?? 0;
    }
    
    public class ListViewPopupItemWithIconViewHolder<T> : RecyclerView.ViewHolder,
        View.IOnClickListener
    {
        public ListItem<T> ListItem { get; set; }
        public WeakReference<IListItemHandler<T>> Handler { get; set; }
        private readonly TextView _label;
        private readonly ImageView _icon;

        public ListViewPopupItemWithIconViewHolder(View view) : base(view)
        {
            _label = view.FindViewById<TextView>(Resource.Id.ListViewItem_Text);
            _icon = view.FindViewById<ImageView>(Resource.Id.ListViewItem_Icon);
            ItemView.SetOnClickListener(this);
        }

        public void SetIcon(int iconResource)
        {
            _icon.SetImageResource(iconResource);
        }

        public void SetText(string text)
        {
            _label.Text = text;
        }

        public virtual void OnClick(View v)
        {
            Handler?.TryGetTarget()?.OnItemSelect(ListItem.Value);
        }
    }
}
