/*
 * Adapter for ItemSpinner that shows nothing in the closed spinner and lists only the labels in
 * the open dropdown.
 */
using Android.Content;
using Android.Widget;
using System.Collections.Generic;
using Android.Views;
using Milanor.Building.Common;

namespace Milanor.Building.App.Droid.Views
{
    class ItemAdapter<T> : ArrayAdapter<ListItem<T>>
    {
        public ItemAdapter(Context context, IList<ListItem<T>> objects) : base(context, Android.Resource.Layout.SimpleListItem1, objects)
        {
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            // Dropdown rows reuse the base GetView, so they get the SimpleListItem1 layout given
            // to the constructor.
            View v = base.GetView(position, convertView, parent);
            TextView textView = v.FindViewById<TextView>(Android.Resource.Id.Text1);
            textView.Text = GetItem(position).Label;

            return v;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A fresh hidden TextView on every call keeps the collapsed spinner empty.
            return new TextView(Context)
            {
                Visibility = ViewStates.Gone
            };
        }
    }
}
