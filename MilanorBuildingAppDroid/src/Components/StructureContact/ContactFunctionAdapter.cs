/*
 * Binds a list of structure contact functions to rows. Each row shows the type or function, the
 * date range and the structure path, and it keeps the structure contact id for clicks. Click
 * handling comes from Handler, which is copied into each view holder when that holder is created.
 * Holders built before Handler changes keep the value they were given.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    [Preserve(AllMembers = true)]
    class ContactFunctionAdapter : RecyclerView.Adapter
    {
        public List<StructureContactFunction> Functions { get; set; }

        public WeakReference<IContactFunctionHandler> Handler { get; set; }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var structureContactFunction = Functions[position];
            var structureContact = structureContactFunction.StructureContact;
            var viewholder = (ContactFunctionViewHolder)holder;
            viewholder.Type.Text = structureContact.GetTypeOrFunction();
            viewholder.Type.HideIfEmpty();
            // Puts " - " between From and To only when both are set. With one date, only that date
            // is shown. With neither, the text is empty, so HideIfEmpty runs on an empty string.
            viewholder.Description.Text = $"{structureContact.From?.ToShortDateString()}{(structureContact.From != null && structureContact.To != null ? " - " : null)}{structureContact.To?.ToShortDateString()}";
            viewholder.Description.HideIfEmpty();
            viewholder.Structure.Text = structureContactFunction.StructurePath;
            viewholder.StructureContactId = structureContact.Id;
        }
        
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_item_contactfunction, parent, false);
            return new ContactFunctionViewHolder(itemView) { Handler = Handler };
        }

        /// <summary>
        /// A null list counts as zero rows.
        /// </summary>
        public override int ItemCount => Functions?.Count ?? 0;
    }
}
