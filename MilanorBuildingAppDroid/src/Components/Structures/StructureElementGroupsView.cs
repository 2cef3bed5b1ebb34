/*
 * A RecyclerView that builds its own StructureElementGroupAdapter and vertical linear layout in
 * every constructor, then passes element groups and an element handler on to that adapter.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.Droid.Components.Structures
{
    internal class StructureElementGroupsView : RecyclerView
    {
        private StructureElementGroupAdapter _adapter;

        public System.WeakReference<IElementHandler> ElementHandler
        {
            // Write-only; a weak reference is passed on, so the adapter does not keep the handler
            // alive.
            set => _adapter.ElementHandler = value;
        }

        public Dictionary<Structure, List<Structure>> ElementGroups
        {
            set
            {
                if (_adapter == null)
                    return;

                _adapter.ElementGroups = value;
                // The whole dictionary is swapped, so every row is redrawn rather than reporting
                // single changes.
                _adapter.NotifyDataSetChanged();
            }
        }

        public StructureElementGroupsView(Context context) : base(context)
        {
            Initialize();
        }

        public StructureElementGroupsView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public StructureElementGroupsView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Stores and attaches the adapter in one step, so the property setters can reach it.
            SetAdapter(_adapter = new StructureElementGroupAdapter());
            SetLayoutManager(new LinearLayoutManager(Context));
        }

        public void NotifyDataSetChanged()
        {
            _adapter?.NotifyDataSetChanged();
        }
    }
}
