/*
 * Renders each Option as an OptionViewHolder. Each holder receives the adapter's Handler when it
 * is created, and binding gives it the option at its position. ItemCount is 0 while Options is
 * null.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using System.Collections.Generic;

namespace Milanor.Building.App.Droid.Views
{
    class OptionAdapter<T> : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {
        public List<Option<T>> Options { get; set; }

        public WeakReference<IOptionHandler<T>> Handler { get; set; }

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            OptionViewHolder<T> viewHolder = holder as OptionViewHolder<T>;
            var option = Options[position];
            viewHolder.Option = option;
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder keeps the Handler that was current when it was created, so a later
            // change reaches only new holders.
            return new OptionViewHolder<T>(parent) { Handler = Handler };
        }

        public override int ItemCount => Options?.Count ?? 0;
    }
}
