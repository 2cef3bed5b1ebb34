/*
 * Shapes the shared checkpoint row into a category title by showing only its label, with no
 * padding.
 */
using Android.Views;

namespace Milanor.Building.App.Droid.Components.Structures
{
    class StructureCheckPointCategoryViewHolder : StructureCheckPointGroupViewHolder
    {
        #region Constructor

        public StructureCheckPointCategoryViewHolder(View itemView) : base(itemView)
        {
            Label.Visibility = ViewStates.Visible;
            // Zero padding keeps category titles flush, while checkpoint labels are indented by
            // core_margin.
            Label.SetPadding(0,0,0,0);
        }

        #endregion
    }
}
