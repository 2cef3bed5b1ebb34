/*
 * Binds one Option<T> to an inflated option_item row inside a RecyclerView and reports taps back
 * to a handler. An adapter sets Option to fill the title, description and icon, and sets Handler.
 * A tap on the row then passes the bound option's Value to that handler's OnOptionSelected.
 */
using System;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Views 
{
    internal class OptionViewHolder<T> : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private readonly TextView _title;
        private readonly TextView _description;
        private readonly ImageView _icon;

        /// <summary>
        /// Set through Option, and OnClick reads Value from it, so a row must be bound before a tap
        /// on it can be handled without a null dereference.
        /// </summary>
        private Option<T> _option;
        public Option<T> Option
        {
            get => _option;
            set
            {
                _option = value;
                _title.Text = value.Title;
                _description.Text = value.Description;
                
                // The icon is hidden when there is no IconId and made visible again when there is
                // one, so a recycled holder shows the icon of its current option.
                if (value.IconId.HasValue)
                {
                    _icon.SetImageResource(value.IconId.Value);
                    _icon.Visibility = ViewStates.Visible;
                }
                else
                {
                    _icon.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Held weakly so the row does not keep its handler alive. A null reference or a collected
        /// target makes a tap do nothing.
        /// </summary>
        public WeakReference<IOptionHandler<T>> Handler { get; set; }

        /// <summary>
        /// Inflating with the parent but attachToRoot false gives the row the parent's layout
        /// parameters and leaves attaching it to the RecyclerView.
        /// </summary>
        public OptionViewHolder(ViewGroup parent) : base(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.option_item, parent, false))
        {
            _title = ItemView.FindViewById<TextView>(Resource.Id.option_title);
            _description = ItemView.FindViewById<TextView>(Resource.Id.option_description);
            _icon = ItemView.FindViewById<ImageView>(Resource.Id.option_icon);

            ItemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            Handler?.TryGetTarget()?.OnOptionSelected(Option.Value);
        }
    }

    public class Option<T>
    {
        public T Value { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int? IconId { get; set; }
    }
}
