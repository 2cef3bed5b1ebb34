/*
 * Binds a list of building documents into RecyclerView cards and forwards a tap on a card to a
 * document handler. The adapter inflates each card and hands its weak handler reference to each
 * new view holder. On binding, it passes the document at that position to the holder's SetItem.
 * The holder keeps that document so its click listener can report it back through the handler.
 */
using AndroidX.RecyclerView.Widget;
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    internal class BuildingDocumentAdapter : RecyclerView.Adapter
    {
        #region Public properties

        /// <summary>
        /// Read by index in OnBindViewHolder; a null list gives a count of zero, so nothing is
        /// bound.
        /// </summary>
        public List<BuildingDocumentDetails> BuildingDocuments { get; set; }

        /// <summary>
        /// Copied into each holder when it is created, so it must be set before the RecyclerView
        /// asks for holders; holders created earlier keep the old value.
        /// </summary>
        public WeakReference<IDocumentHandler> Handler { get; set; }

        #endregion

        #region Overriden methods

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The cast holds because OnCreateViewHolder only creates BuildingDocumentViewHolder
            // instances.
            var vh = (BuildingDocumentViewHolder)holder;

            var buildingDocument = BuildingDocuments[position];

            vh.SetItem(buildingDocument);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.buildingDocument_card, parent, false);

            return new BuildingDocumentViewHolder(itemView)
            {
                Handler = Handler
            };
        }

        public override int ItemCount => BuildingDocuments?.Count ?? 0;

        #endregion
    }

    internal class BuildingDocumentViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public ImageView Image { get; }
        public TextView Label { get; }
        public TextView Description { get; }
        /// <summary>
        /// Kept from the last SetItem so OnClick reports the document the card currently shows,
        /// even after the holder is recycled for another row.
        /// </summary>
        public BuildingDocumentDetails Document { get; private set; }
        public WeakReference<IDocumentHandler> Handler { get; set; }

        public BuildingDocumentViewHolder(View itemView) : base(itemView)
        {
            Label = itemView.FindViewById<TextView>(Resource.Id.document_label);
            Description = itemView.FindViewById<TextView>(Resource.Id.document_description);
            Image = itemView.FindViewById<ImageView>(Resource.Id.document_image);

            itemView.SetOnClickListener(this);
        }

        public void SetItem(BuildingDocumentDetails document)
        {
            Document = document;
            Image.SetImageResource(MultimediaHelper.GetIcon(document.Multimedium.Type));

            Label.Text = document.Label;
            Label.HideIfEmpty();

            Description.Text = document.Description;
            Description.HideIfEmpty();
        }

        public void OnClick(View v)
        {
            // Nothing happens when no handler was set or its target has been collected.
            Handler?.TryGetTarget()?.OnDocumentSelected(Document);
        }
    }
}
