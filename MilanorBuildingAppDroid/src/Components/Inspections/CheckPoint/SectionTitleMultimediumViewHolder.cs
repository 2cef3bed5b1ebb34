/*
 * Shows one multimedia item as a row with its file name and a type-based icon. Tapping the row
 * reports the bound item to the section title handler. The holder keeps the last item passed to
 * SetItem, so after RecyclerView rebinds a recycled row, a click reports the item currently shown.
 */
using Android.Views;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Model.Table;
using System;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderEvents;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint
{
    public class SectionTitleMultimediumViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private Android.Widget.TextView _labelView;
        private Android.Widget.ImageView _iconView;


        private Multimedium _multimedium;
        public WeakReference<ISectionTitleDetailEventHandler> SectionTitleDetailEventHandler { get; set; }

        /// <summary>
        /// Inflated with attachToRoot false, because RecyclerView attaches the row itself.
        /// </summary>
        public SectionTitleMultimediumViewHolder(ViewGroup parent) : base(LayoutInflater.From(parent.Context).Inflate(Milanor.Building.App.Droid.Resource.Layout.SectionTitleMultimediumViewHolder, parent, false))
        {
            _labelView = ItemView.FindViewById<Android.Widget.TextView>(Resource.Id.LabelTextView);
            _iconView = ItemView.FindViewById<Android.Widget.ImageView>(Resource.Id.IconImageView);

            // The whole row is clickable, not only the label or the icon.
            ItemView.SetOnClickListener(this);
        }

        public void SetItem(Multimedium multimedium)
        {
            _multimedium = multimedium;
            _labelView.Text = multimedium.Filename;
            _iconView.SetImageResource(MultimediaHelper.GetIcon(multimedium.Type));
        }

        public void OnClick(View v)
        {
            // Does nothing when no handler is set or the handler has been collected.
            SectionTitleDetailEventHandler?.TryGetTarget()?.SelectMultimedium(_multimedium);
        }
    }
}
