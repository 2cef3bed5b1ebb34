/*
 * A recycler adapter for the popup list that binds each ListItem into a
 * ListViewPopupItemViewHolder with the current multi-select, icon and checked state. Filter
 * narrows Items by a search on the label.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Milanor.Building.App.Droid.Views
{
    public class ListViewPopupAdapter<T> : RecyclerView.Adapter
    {
        public bool IsMultiSelect { get; set; }

        public bool ShowIcons { get; set; }

        public List<ListItem<T>> Items { get; set; }

        public IList<T> CheckedItems { get; set; }

        public WeakReference<IListItemHandler<T>> Handler { get; set; }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = Items[position];

            var typedHolder = (ListViewPopupItemViewHolder<T>) holder;
            typedHolder.IsMultiSelect = IsMultiSelect;
            typedHolder.ShowIcon = ShowIcons;
            // ShowIcon is set before ListItem because the ListItem setter draws the icon based on
            // ShowIcon.
            typedHolder.ListItem = item;
            // A null CheckedItems leaves every row unchecked.
            typedHolder.SetChecked(CheckedItems?.Contains(item.Value) ?? false);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_view_popup_item, parent, false);
            // The handler is copied into each holder when it is created, so replacing Handler
            // later does not reach existing rows.
            return new ListViewPopupItemViewHolder<T>(view) {Handler = Handler};
        }

        public override int ItemCount => Items?.Count ?? 0;

        /// <summary>
        /// Filters the passed full list rather than the current Items, so each search starts from
        /// every item. Matching is a case-insensitive substring test on Label, and items without a
        /// label never match. A null text keeps Items unchanged but still refreshes the list.
        /// </summary>
        public void Filter(string text, List<ListItem<T>> items)
        {

            if (text != null)
                this.Items = items.Where(i => i.Label?.ToLower().Contains(text.ToLower()) ?? false).ToList();

            this.NotifyDataSetChanged();
        }
    }
}
