/*
 * Shows structure contact functions in a vertical list, built in the constructor from a
 * ContactFunctionAdapter, a linear layout and a divider decoration. The setters forward the
 * functions and handler to the adapter and DisplayLast to the stored decoration. All of them rely
 * on Initialize having already run, which the constructor ensures.
 */
using Android.Content;
using Android.Content.Res;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using System;
using System.Collections.Generic;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    public class ContactFunctionListView : RecyclerView
    {
        private ContactFunctionAdapter _adapter;
        private DividerListItemDecoration _itemDecoration;

        public bool DisplayLast
        {
            set
            {
                _itemDecoration?.SetDisplayLast(value);
            }
        }

        public List<StructureContactFunction> Functions
        {
            set
            {
                _adapter.Functions = value;
                // Rebinds all rows, since the replacement list may have any length.
                _adapter.NotifyDataSetChanged();
            }
        }

        public WeakReference<IContactFunctionHandler> ContactFunctionHandler
        {
            set => _adapter.Handler = value;
        }

        public ContactFunctionListView(Context context) : base(context)
        {
            Initialize();
        }

        private void Initialize()
        {
            SetLayoutManager(new LinearLayoutManager(Context));
            SetAdapter(_adapter = new ContactFunctionAdapter());
            // The decoration is stored so the DisplayLast setter can still reach it after
            // construction.
            AddItemDecoration(_itemDecoration = new DividerListItemDecoration(Context, 1, true));
        }
    }
}
