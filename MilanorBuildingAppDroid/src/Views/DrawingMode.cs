/*
 * Defines the two drawing modes, pencil and eraser, with explicit values 0 and 1, so their integer
 * form stays fixed if the members are reordered.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common.Model;
using Android.Graphics.Drawables;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.Common.Translations;
using AndroidX.RecyclerView.Widget;
using Milanor.Common.Enums;

namespace Milanor.Building.App.Droid.Views
{
    public enum DrawingMode
    {
        Pencil = 0,
        Eraser = 1
    }
}
