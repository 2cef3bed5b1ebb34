/*
 * Gives ItemTouchHelper drag-only rules for a list: items can be dragged along one axis while
 * enabled, swiping is never offered, and each accepted move is passed to the adapter as a pair of
 * adapter positions.
 */
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderData;

namespace Milanor.Building.App.Droid.Components.Common
{
    public class DragItemTouchHelperCallback : ItemTouchHelper.Callback
    {
        public bool Enabled { get; set; } = true;
        public Orientation Orientation { get; set; } = Orientation.Vertical;

        private readonly DragableRecyclerViewAdapter _adapter;

        public DragItemTouchHelperCallback(DragableRecyclerViewAdapter adapter)
        {
            _adapter = adapter;
        }

        /// <summary>
        /// Drag flags follow Orientation, Up|Down for Vertical and Left|Right otherwise; swipe
        /// flags are always 0, and with Enabled false the drag flags are 0 too, so no gesture
        /// starts.
        /// </summary>
        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            return MakeMovementFlags(
                Enabled ? 
                    Orientation == Orientation.Vertical ? 
                        ItemTouchHelper.Up | ItemTouchHelper.Down : ItemTouchHelper.Left | ItemTouchHelper.Right 
                    : 0, 0);
        }

        /// <summary>
        /// OnItemMove gets the source and target positions, for example (2, 5) when the item at 2
        /// is dragged over the one at 5; returning false while disabled reports that no move
        /// happened.
        /// </summary>
        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder,
            RecyclerView.ViewHolder target)
        {
            if (Enabled)
            {
                _adapter.OnItemMove(viewHolder.AdapterPosition, target.AdapterPosition);
                return true;
            }
            return false;
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
        }
    }
}
