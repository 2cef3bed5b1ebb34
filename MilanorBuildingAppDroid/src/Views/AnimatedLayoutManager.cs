/*
 * Grid layout manager, one span and vertical by default and never reversed, that opts its
 * RecyclerView into predictive item animations.
 */
using Android.Content;
using AndroidX.RecyclerView.Widget;

namespace Milanor.Building.App.Droid.Views
{
    class AnimatedLayoutManager : GridLayoutManager
    {
        public AnimatedLayoutManager(Context context, int orientation = Vertical, int spanCount = 1) : base(context, spanCount, orientation, false)
        { }

        public override bool SupportsPredictiveItemAnimations()
        {
            return true;
        }
    }
}
