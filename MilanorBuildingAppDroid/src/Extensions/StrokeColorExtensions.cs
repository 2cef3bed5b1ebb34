/*
 * Maps each StrokeColor value to the Android Color drawn with it and to the drawable id of its
 * colour icon. Both switches name the same seven colours and send any other value to black, so the
 * colour and its icon stay paired.
 */
using Android.Graphics;
using Milanor.Building.App.ViewModel;

namespace Milanor.Building.App.Droid.Extensions
{
    public static class StrokeColorExtensions
    {
        public static Color ToColor(this StrokeColor strokeColor)
        {
            switch (strokeColor)
            {
                case StrokeColor.Yellow:
                    return Color.Yellow;
                case StrokeColor.Orange:
                    return Color.Orange;
                case StrokeColor.Red:
                    return Color.Red;
                case StrokeColor.Green:
                    return Color.Green;
                case StrokeColor.Blue:
                    return Color.Blue;
                case StrokeColor.White:
                    return Color.White;
                case StrokeColor.Black:
                    return Color.Black;
                // A value outside the seven named cases draws black.
                default:
                    return Color.Black;
            }
        }

        public static int ToIcon(this StrokeColor strokeColor)
        {
            switch (strokeColor)
            {
                case StrokeColor.Yellow:
                    return Resource.Drawable.ic_color_yellow;
                case StrokeColor.Orange:
                    return Resource.Drawable.ic_color_orange;
                case StrokeColor.Red:
                    return Resource.Drawable.ic_color_red;
                case StrokeColor.Green:
                    return Resource.Drawable.ic_color_green;
                case StrokeColor.Blue:
                    return Resource.Drawable.ic_color_blue;
                case StrokeColor.White:
                    return Resource.Drawable.ic_color_white;
                case StrokeColor.Black:
                    return Resource.Drawable.ic_color_black;
                // Falls back to the black icon, matching the black colour in ToColor.
                default:
                    return Resource.Drawable.ic_color_black;
            }
        }
    }
}
