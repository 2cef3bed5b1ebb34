/*
 * Declares a contravariant option callback; the in modifier lets a handler for a base type serve
 * derived types.
 */
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Android.Graphics;
using Android.Widget;

namespace Milanor.Building.App.Droid.Views
{
    public interface IOptionHandler<in T>
    {
        void OnOptionSelected(T value);
    }
}
