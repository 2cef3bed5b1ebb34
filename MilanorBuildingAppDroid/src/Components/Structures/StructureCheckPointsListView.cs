/*
 * A RecyclerView that shows structure checkpoints grouped by issue category in a vertical list
 * with dividers. It passes the grouped data and the handler reference straight to its adapter.
 * Every constructor runs the same setup, so the adapter exists before any data or handler is set.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Util;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Structures;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Enums;
using Milanor.Building.App.Model;

namespace Milanor.Building.App.Droid.Components.Structures
{
    public class StructureCheckPointsListView : RecyclerView
    {
        private StructureCheckPointAdapter _adapter;
        /// <summary>
        /// Write-only; it stores the value on the adapter. Being a weak reference, it does not keep
        /// the handler alive.
        /// </summary>
        public System.WeakReference<IStructureCheckPointHandler> StructureCheckPointHandler { set => _adapter.Handler = value; }
        public StructureCheckPointsListView(Context context) : base(context)
        {
            Initialize();
        }

        public StructureCheckPointsListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public StructureCheckPointsListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }


        void Initialize()
        {
            SetAdapter(_adapter = new StructureCheckPointAdapter());
            SetLayoutManager(new LinearLayoutManager(Context));

            AddItemDecoration(new DividerListItemDecoration(Context, 1, true) { DisplayLast = false });

        }
        public async Task SetStructureCheckPoints(Dictionary<IssueCategoryType, List<EditStructureCheckpointItem>> groupedStructureCheckPoints)
        {
            if (_adapter != null)
            {
                await _adapter.SetStructureCheckPoints(groupedStructureCheckPoints);
                // Runs only after the adapter's asynchronous update finishes, so the full refresh
                // redraws the rows from the new grouping.
                _adapter?.NotifyDataSetChanged();
            }
        }
    }
}
