/*
 * Adapter for spinners whose list begins with an empty-label row, such as DefaultValueSpinner's
 * placeholder. The closed view shows Hint whenever the selected label is empty and can take an
 * optional text color. Closed and dropdown rows both use the platform SimpleSpinnerDropDownItem
 * layout and show the item's Label.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Widget;
using Android.Views;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common;

namespace Milanor.Building.App.Droid.Views
{
    class HintSpinnerAdapter<T> : ArrayAdapter<ListItem<T>> 
    {
        /// <summary>
        /// Refers to the label of the last view built by GetView and is overwritten on each call.
        /// </summary>
        TextView _label;
        public string Hint { get; set; }

        public int? TextColorResource
        {
            get;
            set;
        }

        public HintSpinnerAdapter(Context context, IList<ListItem<T>> items) : base(context, Android.Resource.Layout.SimpleSpinnerDropDownItem, items)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = base.GetView(position, convertView, parent);
            _label = view.FindViewById<TextView>(Android.Resource.Id.Text1);
            _label.Text = GetItem(position).Label;
            _label.Hint = Hint;
            // Left padding becomes the medium padding and right padding zero; top and bottom are
            // kept.
            _label.SetPadding(_label.Context.Resources.PaddingMedium(), _label.PaddingTop, 0, _label.PaddingBottom);
            if (TextColorResource.HasValue)
                _label.SetTextColor(view.Context.GetColorCompat(TextColorResource.Value));

            return view;
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            View v = base.GetDropDownView(position, convertView, parent);
            TextView textView = v.FindViewById<TextView>(Android.Resource.Id.Text1);
            textView.Text = GetItem(position).Label;

            return v;
        }
    }
}
