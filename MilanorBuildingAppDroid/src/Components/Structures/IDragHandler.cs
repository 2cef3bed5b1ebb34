/*
 * Declares a callback receiving the RecyclerView view holder to drag.
 */
using AndroidX.RecyclerView.Widget;

namespace Milanor.Building.App.Droid.Components.Structures
{
    public interface IDragHandler
    {
        void OnDrag(RecyclerView.ViewHolder viewHolder);
    }
}
