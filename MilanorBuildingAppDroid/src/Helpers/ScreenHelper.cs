/*
 * Converts between pixels and density-independent pixels using the display density. It rounds by
 * adding 0.5 before truncating; at density 2.75, 16 dp gives 44 px.
 */
using Android.App;

namespace Milanor.Building.App.Droid.Helpers
{
    public static class ScreenHelper
    {
        public static int PxToDp(int px) => (int)((px / Application.Context.Resources.DisplayMetrics.Density) + 0.5f);

        public static int DpToPx(int dp) => (int)((dp * Application.Context.Resources.DisplayMetrics.Density) + 0.5f);

        // Height and Wdth of resolution excluding BAR (+24 dp) + Keyboard
        public static readonly int RawWidth = Application.Context.Resources.DisplayMetrics.WidthPixels;
        /// <summary>
        /// Both sizes are read once, when the class is initialised, so later rotation or window
        /// changes are not reflected.
        /// </summary>
        public static readonly int RawHeight = Application.Context.Resources.DisplayMetrics.HeightPixels;
    }
}
