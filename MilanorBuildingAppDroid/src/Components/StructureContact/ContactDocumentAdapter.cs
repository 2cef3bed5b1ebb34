/*
 * Shows a list of contact documents in a RecyclerView, one inflated row per document, and reports
 * a tap on a row to a handler held by weak reference. Binding stores the document on the row's
 * holder, and the holder's click listener later passes that stored document to the handler.
 */
using System;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Model.Table;
using Milanor.Common.Enums;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    class ContactDocumentAdapter : RecyclerView.Adapter
    {
        public IList<ContactDocument> ContactDocuments { get; set; }
        public WeakReference<IDocumentHandler> Handler { get; set; }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = (ContactDocumentViewHolder)holder;

            // ItemCount is 0 when ContactDocuments is null, so binding is only asked for positions
            // inside the list.
            var document = ContactDocuments[position];
            viewHolder.SetItem(document);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ContactDocumentView, parent, false);

            // The holder gets the adapter's weak reference at creation time, so the rows do not
            // keep the handler alive. A handler set on the adapter later is not copied into
            // holders that already exist.
            return new ContactDocumentViewHolder(itemView)
            {
                Handler = Handler
            };
        }

        public override int ItemCount => ContactDocuments?.Count ?? 0;
    }

    class ContactDocumentViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public ImageView Image { get; }
        public TextView Label { get; }
        public TextView Description { get; }

        public ContactDocument Document { get; private set; }

        public WeakReference<IDocumentHandler> Handler { get; set; }

        public ContactDocumentViewHolder(View itemView) : base(itemView)
        {
            Label = itemView.FindViewById<TextView>(Resource.Id.TitleView);
            Description = itemView.FindViewById<TextView>(Resource.Id.DescriptionView);
            Image = itemView.FindViewById<ImageView>(Resource.Id.ImageView);

            itemView.SetOnClickListener(this);
        }


        public void SetItem(ContactDocument document)
        {
            Document = document;

            // Images and PDFs get their own icons. Every other type falls back to the generic file
            // icon.
            Image.SetImageResource(GetIcon(document.Multimedium.Type));

            Label.Text = document.Label;
            Label.HideIfEmpty();

            // Falls back to the file name when there is no description. Example: a document with
            // an empty description and filename "plan.pdf" shows "plan.pdf" here. The row is
            // hidden only when both are empty.
            Description.Text = String.IsNullOrEmpty(document.Description) ? document.Filename : document.Description;
            Description.HideIfEmpty();
        }

        int GetIcon(MultimediumType multimediumType)
        {
            switch (multimediumType)
            {
                case MultimediumType.Image:
                    return Resource.Mipmap.milanor_multimedium_image;
                case MultimediumType.Pdf:
                    return Resource.Mipmap.milanor_multimedium_pdf;
                default:
                    return Resource.Mipmap.milanor_multimedium_file;
            }
        }

        public void OnClick(View v)
        {
            // Nothing happens if no handler was given or its target has already been collected.
            Handler?.TryGetTarget()?.OnDocumentSelected(Document);
        }
    }
}
