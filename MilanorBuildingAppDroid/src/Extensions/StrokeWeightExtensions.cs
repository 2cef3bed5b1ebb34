/*
 * Uses a StrokeWeight's numeric value as density-independent pixels and converts it to screen
 * pixels.
 */
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.ViewModel;

namespace Milanor.Building.App.Droid.Extensions
{
    public static class StrokeWeightExtensions
    {
        public static float ToPx(this StrokeWeight strokeWeight) => ScreenHelper.DpToPx((int)strokeWeight);
    }
}
