/*
 * Turns Android menu item ids from the annotation menu into drawing settings: stroke color, stroke
 * weight, and pencil or eraser mode. Each setting has a private switch that returns a nullable
 * value, which is null for any id it does not know. The public Is* methods test that result for
 * null. The To* methods unwrap it with a fallback, so callers should check Is* before calling To*.
 */
using Milanor.Building.App.Droid.Views;

namespace Milanor.Building.App.Droid.Components.Multimedia
{
    static class AnnotateMultimediumMenuItemExtensions
    {
        public static bool IsStrokeColorMenuItem(this int menuItemId)
        {
            return MapMenuItemToStrokeColor(menuItemId) != null;
        }

        /// <summary>
        /// An id that is not a color gives default(StrokeColor), the enum member with value zero,
        /// rather than failing; call IsStrokeColorMenuItem first to tell the cases apart.
        /// </summary>
        public static ViewModel.StrokeColor ToStrokeColor(this int menuItemId)
        {
            return MapMenuItemToStrokeColor(menuItemId).GetValueOrDefault();
        }


        public static bool IsStrokeWeightMenuItem(this int menuItemId)
        {
            return MapMenuItemToStrokeWeight(menuItemId) != null;
        }

        /// <summary>
        /// Unlike the color and drawing-mode conversions, an unknown id falls back to Medium rather
        /// than to the enum's zero value.
        /// </summary>
        public static ViewModel.StrokeWeight ToStrokeWeight(this int menuItemId)
        {
            return MapMenuItemToStrokeWeight(menuItemId) ?? ViewModel.StrokeWeight.Medium;
        }


        public static bool IsDrawingModeMenuItem(this int menuItemId)
        {
            return MapMenuItemToDrawingMode(menuItemId) != null;
        }

        /// <summary>
        /// An id that is neither pencil nor eraser gives default(DrawingMode), the member with
        /// value zero.
        /// </summary>
        public static DrawingMode ToDrawingMode(this int menuItemId)
        {
            return MapMenuItemToDrawingMode(menuItemId).GetValueOrDefault();
        }


        /// <summary>
        /// Seven color ids each map to one color. Any other id returns null, which
        /// IsStrokeColorMenuItem reads as not a color item.
        /// </summary>
        private static ViewModel.StrokeColor? MapMenuItemToStrokeColor(int menuItemId)
        {
            switch (menuItemId)
            {
                case Resource.Id.annotate_multimedium_menu_color_red:
                    return ViewModel.StrokeColor.Red;
                case Resource.Id.annotate_multimedium_menu_color_black:
                    return ViewModel.StrokeColor.Black;
                case Resource.Id.annotate_multimedium_menu_color_blue:
                    return ViewModel.StrokeColor.Blue;
                case Resource.Id.annotate_multimedium_menu_color_green:
                    return ViewModel.StrokeColor.Green;
                case Resource.Id.annotate_multimedium_menu_color_purple:
                    return ViewModel.StrokeColor.Purple;
                case Resource.Id.annotate_multimedium_menu_color_cyan:
                    return ViewModel.StrokeColor.Cyan;
                case Resource.Id.annotate_multimedium_menu_color_orange:
                    return ViewModel.StrokeColor.Orange;
                default: return null;
            }
        }

        /// <summary>
        /// Each of the five sizes has two ids, the item and its text entry, and both give the same
        /// weight. For example, size_3 and size_3_text both map to Medium, and size_5_text maps to
        /// ExtraLarge.
        /// </summary>
        private static ViewModel.StrokeWeight? MapMenuItemToStrokeWeight(int menuItemId)
        {
            switch (menuItemId)
            {
                case Resource.Id.annotate_multimedium_menu_size_1:
                case Resource.Id.annotate_multimedium_menu_size_1_text:
                    return ViewModel.StrokeWeight.ExtraSmall;
                case Resource.Id.annotate_multimedium_menu_size_2:
                case Resource.Id.annotate_multimedium_menu_size_2_text:
                    return ViewModel.StrokeWeight.Small;
                case Resource.Id.annotate_multimedium_menu_size_3:
                case Resource.Id.annotate_multimedium_menu_size_3_text:
                    return ViewModel.StrokeWeight.Medium;
                case Resource.Id.annotate_multimedium_menu_size_4:
                case Resource.Id.annotate_multimedium_menu_size_4_text:
                    return ViewModel.StrokeWeight.Large;
                case Resource.Id.annotate_multimedium_menu_size_5:
                case Resource.Id.annotate_multimedium_menu_size_5_text:
                    return ViewModel.StrokeWeight.ExtraLarge;
                default: return null;
            }
        }

        /// <summary>
        /// Only the pencil and eraser ids are recognized; every other id returns null.
        /// </summary>
        private static DrawingMode? MapMenuItemToDrawingMode(int menuItemId)
        {
            switch (menuItemId)
            {
                case Resource.Id.annotate_multimedium_pencil:
                    return DrawingMode.Pencil;
                case Resource.Id.annotate_multimedium_eraser:
                    return DrawingMode.Eraser;
                default: return null;
            }
        }
    }
}
