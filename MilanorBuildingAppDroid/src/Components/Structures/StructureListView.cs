/*
 * Wraps a vertical RecyclerView around StructureAdapter and an ItemTouchHelper, so structures can
 * be shown, tapped and reordered by dragging. The view registers itself with the adapter as a weak
 * drag handler. When a row's handle is pressed, OnDrag hands that row to the touch helper to start
 * the drag. The setters only forward to the adapter and the touch callback, both of which exist
 * from construction onward.
 */
using System;
using Android.Content;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.Common.Model;
using Xamarin.Essentials;

namespace Milanor.Building.App.Droid.Components.Structures
{
    public class StructureListView<T> : RecyclerView,
        IDragHandler
        where T : IStructure
    {
        private StructureAdapter<T> _adapter;
        private ItemTouchHelper _touchHelper;
        private DragItemTouchHelperCallback _touchCallback;

        /// <summary>
        /// Write-only; the reference goes to the adapter, which passes it to view holders created
        /// after this point.
        /// </summary>
        public WeakReference<IStructureHandler> StructureHandler { set => _adapter.Handler = value; }
        public System.Collections.Generic.List<T> Structures
        {
            get => _adapter.Structures;

            set
            {
                _adapter.Structures = value;
                _adapter.NotifyDataSetChanged();
            }
        }

        public bool IsSortable
        {
            set
            {
                _touchCallback.Enabled = value;
                _adapter.IsSortable = value;
            }
        }

        public bool DisplayFinalDivider { set => _adapter.DisplayFinalDivider = value; }

        public StructureListView(Context context) : base(context)
        {
            Initialize();
        }

        private void Initialize()
        {
            SetAdapter(_adapter = new StructureAdapter<T>()
            {
                DragHandler = new WeakReference<IDragHandler>(this)
            });

            SetLayoutManager(new LinearLayoutManager(Context));

            // With nested scrolling off, this list does not take part in nested scrolling with a
            // scrolling parent.
            NestedScrollingEnabled = false;

            //Drag and Drop
            _touchHelper = new ItemTouchHelper(_touchCallback = new DragItemTouchHelperCallback(_adapter));
            _touchHelper.AttachToRecyclerView(this);
        }

        public void NotifyStructureEdited(int structureId)
        {
            // Compares the nullable id with the given int, and redraws just that one row instead
            // of the whole list.
            var index = _adapter.Structures.FindIndex(s => s.Id == structureId);
            _adapter.NotifyItemChanged(index);
        }

        public void OnDrag(ViewHolder viewHolder)
        {
            // Called from a row's handle on touch-down, so a drag starts without waiting for a
            // long press.
            _touchHelper.StartDrag(viewHolder);
        }
    }
}
