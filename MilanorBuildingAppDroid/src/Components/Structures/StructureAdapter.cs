/*
 * Binds a list of structures to rows inflated from the structure layout, and swaps entries in that
 * list when rows are dragged. The adapter holds weak references to a selection handler and a drag
 * handler, and copies them into each view holder when it is created. Tapping a row reports its
 * structure id to the selection handler. Pressing the handle icon asks the drag handler to start a
 * drag, but only while sorting is on. IsSortable and DisplayFinalDivider are read at bind time, so
 * a change affects only rows bound afterwards.
 */
using System;
using System.Collections.Generic;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using Xamarin.Essentials;
using Application = Android.App.Application;

namespace Milanor.Building.App.Droid.Components.Structures
{
    class StructureAdapter<T> : DragableRecyclerViewAdapter
        where T : IStructure
    {
        public WeakReference<IStructureHandler> Handler { get; set; }
        public WeakReference<IDragHandler> DragHandler { get; set; }
        public List<T> Structures { get; set; }
        public bool IsSortable { get; set; } = true;
        public bool DisplayFinalDivider { get; set; } = true;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = Structures[position];

            var viewHolder = (StructureViewHolder) holder;
            viewHolder.IsSortable = IsSortable;
            viewHolder.Label.Text = item.Label;
            // Id is nullable, and .Value throws when it is null, so every bound structure must
            // carry an id.
            viewHolder.StructureId = item.Id.Value;

            var lp = (ViewGroup.MarginLayoutParams) viewHolder.ItemView.LayoutParameters;
            // With the final divider hidden, the last row gets a bottom margin of 0 and every
            // other row gets 1dp, so the gap between rows acts as the divider. When the flag is
            // true, the margin from the layout is left as it is.
            if (!DisplayFinalDivider) lp.BottomMargin = position == ItemCount - 1 ? 0 : (int)DpToPixels(viewHolder.ItemView, 1)  ;
        }

        private float DpToPixels(View v, int dp)
        {
            // Converts density-independent pixels to pixels using the device metrics. For example,
            // 1dp on a display with density 2 gives 2.0f.
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, v.Resources.DisplayMetrics);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.structure, parent, false);

            return new StructureViewHolder(view)
            {
                Handler = Handler,
                DragHandler = DragHandler
            };
        }

        public override int ItemCount => Structures?.Count ?? 0;

        /// <summary>
        /// Only the two entries are exchanged; this method raises no change notification itself.
        /// </summary>
        public override void Swap(int fromPosition, int toPosition)
        {
            var temp = Structures[fromPosition];
            Structures[fromPosition] = Structures[toPosition];
            Structures[toPosition] = temp;
        }
    }

    class StructureViewHolder : RecyclerView.ViewHolder,
        View.IOnClickListener,
        View.IOnTouchListener
    {
        private bool _isSortable;

        public Views.IconView HandleIcon { get; }
        public TextView Label { get; }
        public TextView Description { get; }
        public WeakReference<IStructureHandler> Handler { get; set; }
        public WeakReference<IDragHandler> DragHandler { get; set; }

        public int StructureId { get; set; }
        public bool IsSortable
        {
            get => _isSortable;
            set
            {
                _isSortable = value;
                // Gone rather than Invisible, so the handle takes up no space while sorting is
                // off.
                HandleIcon.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public StructureViewHolder(View itemView) : base(itemView)
        {
            HandleIcon = itemView.FindViewById<Views.IconView>(Resource.Id.structure_handle);
            Label = itemView.FindViewById<TextView>(Resource.Id.structure_label);
            Description = itemView.FindViewById<TextView>(Resource.Id.structure_description);

            HandleIcon.SetColorResource(Resource.Color.parker_blue);

            itemView.SetOnClickListener(this);

            HandleIcon.SetOnTouchListener(this);
        }

        /// <summary>
        /// async void is needed because the click listener returns nothing. If the handler is
        /// missing or has been collected, the tap does nothing.
        /// </summary>
        public async void OnClick(View v)
        {
            var task = Handler?.TryGetTarget()?.OnStructureSelected(StructureId);
            if (task != null)
                await task;
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                if(IsSortable)
                    DragHandler?.TryGetTarget()?.OnDrag(this);
            }

            // Returning false leaves the event unconsumed, so other touch handling on the icon
            // still receives it.
            return false;
        }
    }
}
