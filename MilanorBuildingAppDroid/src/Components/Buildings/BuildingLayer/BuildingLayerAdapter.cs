/*
 * RecyclerView adapter for a building's layers. Each row uses the shared structure item layout and
 * shows the layer's label and its units summary. Rows can be dragged, and Swap reorders the
 * backing list. The structure and drag handlers are passed to every view holder as weak
 * references.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Milanor.Building.App.Droid.Components.Structures;
using Milanor.Building.App.Droid.Extensions;
using static Milanor.Building.App.ViewModel.EditBuildingViewModel;
using AndroidX.RecyclerView.Widget;

namespace Milanor.Building.App.Droid.Components.Buildings.BuildingLayer
{
    internal class BuildingLayerAdapter : Common.DragableRecyclerViewAdapter
    {
        public List<BuildingLayerSummary> BuildingLayers { get; set; }
        
        public WeakReference<IStructureHandler> Handler { get; set; }
        public WeakReference<IDragHandler> DragHandler { get; set; }

        /// <summary>
        /// Fills a row from the layer at that position. The holder's StructureId is set from the
        /// layer structure's Id.Value. A description is hidden when the summary is empty.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            BuildingLayerSummary layer = BuildingLayers[position];
            StructureViewHolder svh = holder as StructureViewHolder;
            svh.StructureId = layer.BuildingLayerStructure.Id.Value;
            svh.Label.Text = layer.Label;
            svh.Description.Text = layer.UnitsSummary;
           
            svh.Description.HideIfEmpty();
            
            // The adapter's current IsSortable is copied at bind time, so a change only shows on
            // rows that are bound again.
            svh.IsSortable = this.IsSortable;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_item_structure, parent, false);
            // Every holder gets the same weak references to the handlers.
            var structureViewHolder = new StructureViewHolder(itemView)
                                          {
                                              Handler = Handler,
                                              DragHandler = DragHandler
                                          };

            return structureViewHolder;
        }

        public override int ItemCount
        {
            // A null list counts as zero rows.
            get { return BuildingLayers?.Count ?? 0; }
        }

        /// <summary>
        /// Only exchanges the two entries in the list: Swap(0, 2) on [A, B, C] gives [C, B, A].
        /// </summary>
        public override void Swap(int fromPosition, int toPosition)
        {
            var temp = BuildingLayers[fromPosition];
            BuildingLayers[fromPosition] = BuildingLayers[toPosition];
            BuildingLayers[toPosition] = temp;
        }

        public bool IsSortable { get; set; } = true;
    }
}
