/*
 * Shapes the shared checkpoint row into the column header by showing both header texts, which the
 * adapter fills with localized titles.
 */
using Android.Views;

namespace Milanor.Building.App.Droid.Components.Structures
{
    class StructureCheckPointHeaderViewHolder : StructureCheckPointGroupViewHolder
    {
        #region Constructor

        public StructureCheckPointHeaderViewHolder(View itemView) : base(itemView)
        {
            Header1.Visibility = ViewStates.Visible;
            Header2.Visibility = ViewStates.Visible;
        }

        #endregion
    }
}
