/*
 * Shows building layer summaries in a vertical list whose rows can be reordered by dragging when
 * sorting is on. The adapter holds the rows and keeps a weak reference back to this view as its
 * drag handler. When a row asks to be dragged, OnDrag passes its view holder to the
 * ItemTouchHelper, whose callback wraps the same adapter.
 */
using System.Collections.Generic;
using Android.Content;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.ViewModel;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Components.Structures;

namespace Milanor.Building.App.Droid.Components.Buildings.BuildingLayer
{
    public class BuildingLayerListView: RecyclerView, IDragHandler
    {
        #region Fields

        private BuildingLayerAdapter _adapter;
        private ItemTouchHelper _touchHelper;
        private DragItemTouchHelperCallback _touchCallback;

        #endregion

        #region Properties
        /// <summary>
        /// These setters write straight through to objects created in Initialize, which the
        /// constructor runs first.
        /// </summary>
        public System.WeakReference<IStructureHandler> StructureHandler 
        {
            set => _adapter.Handler = value;
        }

        public List<EditBuildingViewModel.BuildingLayerSummary> BuildingLayers
        {
            set {
                _adapter.BuildingLayers = value;
                // The whole list is replaced, so every row is rebound.
                _adapter.NotifyDataSetChanged();
            }
        }

        public bool IsSortable
        {
            // Sets the touch callback and the adapter together so both keep the same sortable
            // state.
            set {
                _touchCallback.Enabled = value;
                _adapter.IsSortable = value;
            }
        }
        #endregion
        
        #region Constructor

        public BuildingLayerListView(Context context) : base(context)
        {
            Initialize();
        }

        private void Initialize()
        {
            _adapter = new BuildingLayerAdapter
            {
                DragHandler = new System.WeakReference<IDragHandler>(this)
            };
            this.SetAdapter(_adapter);
            
            SetLayoutManager(new LinearLayoutManager(Context));

            this.NestedScrollingEnabled = false;
            
            _touchHelper = new ItemTouchHelper(_touchCallback = new DragItemTouchHelperCallback(_adapter));
            _touchHelper.AttachToRecyclerView(this);
        }
        #endregion
        
        #region Methods
        public void OnDrag(RecyclerView.ViewHolder viewHolder)
        {
            // Hands the row to the touch helper to start dragging it.
            _touchHelper.StartDrag(viewHolder);
        }

        #endregion
    }
}
