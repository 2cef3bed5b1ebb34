/*
 * Feeds the section title's multimedia list to a RecyclerView, one row per Multimedium, bound by
 * position. A null list counts as empty, so no row is bound before Multimedia is set.
 */
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderEvents;
using Milanor.Building.App.Model.Table;
using System;
using System.Collections.Generic;

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint
{
    public class SectionTitleMultimediaAdapter : RecyclerView.Adapter
    {
        public WeakReference<ISectionTitleDetailEventHandler> SectionTitleDetailEventHandler { get; set; }
        public List<Multimedium> Multimedia { get; set; }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            Multimedium multimedium = Multimedia[position];
            // This adapter only creates this holder type, so the cast matches every holder it
            // binds.
            var recipientviewholder = (SectionTitleMultimediumViewHolder)holder;
            recipientviewholder.SetItem(multimedium);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(Android.Views.ViewGroup parent, int viewType)
        {
            // The handler reference is copied at creation; later changes to the adapter's property
            // do not reach existing holders.
            return new SectionTitleMultimediumViewHolder(parent)
            {
                SectionTitleDetailEventHandler = SectionTitleDetailEventHandler
            };
        }

        public override int ItemCount => Multimedia?.Count ?? 0;
    }
}
