/*
 * Declares a selection callback for a value type T that is passed as T?, so a call may carry null
 * instead of a value.
 */
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Views
{
    public interface IValueSelectionHandler<T> where T : struct
    {
        void OnValueSelected(T? value);
    }
}
