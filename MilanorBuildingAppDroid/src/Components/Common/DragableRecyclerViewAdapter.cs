using AndroidX.RecyclerView.Widget;

namespace Milanor.Building.App.Droid.Components.Common
{
    /// <summary>
    /// Adapter whose rows can be reordered by dragging (see DragItemTouchHelperCallback). Subclasses
    /// exchange two entries of their own list in Swap.
    /// </summary>
    public abstract class DragableRecyclerViewAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Exchanges the entries at the two positions of the backing list; the view is notified by
        /// OnItemMove.
        /// </summary>
        public abstract void Swap(int fromPosition, int toPosition);

        /// <summary>
        /// Moves a row by adjacent swaps, so every row between the two positions shifts by one and
        /// keeps its order, then reports the move so the rows follow the data.
        /// </summary>
        public void OnItemMove(int fromPosition, int toPosition)
        {
            if (fromPosition < toPosition)
            {
                for (var i = fromPosition; i < toPosition; i++)
                    Swap(i, i + 1);
            }
            else
            {
                for (var i = fromPosition; i > toPosition; i--)
                    Swap(i, i - 1);
            }

            NotifyItemMoved(fromPosition, toPosition);
        }
    }
}
