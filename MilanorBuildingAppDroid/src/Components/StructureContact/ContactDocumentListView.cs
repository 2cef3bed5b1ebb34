/*
 * Shows contact documents in a vertical list. The constructor sets up a ContactDocumentAdapter, a
 * linear layout and a divider decoration. The property setters then pass the handler and the
 * documents straight through to that adapter.
 */
using Android.Content;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model.Table;
using System;
using System.Collections.Generic;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    public class ContactDocumentListView : RecyclerView
    {
        private ContactDocumentAdapter _adapter;

        public WeakReference<IDocumentHandler> DocumentHandler
        {
            set => _adapter.Handler = value;
        }

        public ContactDocumentListView(Context context) : base(context)
        {
            Initialize();
        }

        public IList<ContactDocument> ContactDocuments
        {
            set
            {
                _adapter.ContactDocuments = value;
                // Redraws every row, because the new list may differ in both size and content.
                _adapter.NotifyDataSetChanged();
            }
        }

        private void Initialize()
        {
            SetAdapter(_adapter = new ContactDocumentAdapter());
            SetLayoutManager(new LinearLayoutManager(Context));
            // DisplayLast is fixed to false here; no reference to the decoration is kept, so it
            // cannot change later.
            AddItemDecoration(new DividerListItemDecoration(Context, 1, true) { DisplayLast = false });
        }
    }
}
