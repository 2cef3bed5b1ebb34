/*
 * Declares the drop-down selection callback, which passes the chosen value and the View it came
 * from. The in modifier makes it contravariant, so a handler for a base type can stand in for a
 * derived type.
 */
using Google.Android.Material.TextField;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Android.Util;
using Android.Graphics;
using Android.Text;
using Android.Widget;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Rules;

namespace Milanor.Building.App.Droid.Views
{
    public interface IDropDownHandler<in T>
    {
        void OnValueSelected(T value, View view);
    }
}
