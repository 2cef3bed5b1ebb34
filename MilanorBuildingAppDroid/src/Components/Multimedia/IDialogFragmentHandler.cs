/*
 * Declares a single callback, OnDialogDestroyed, with no arguments. It lets the owner of a dialog
 * fragment react once that dialog is torn down.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.ViewModel;
using Android.Content.Res;
using Android.Text;
using Android.Text.Style;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Helpers;
using Milanor.Building.Common.Translations;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Components.Common;

namespace Milanor.Building.App.Droid.Components.Multimedia
{
    public interface IDialogFragmentHandler
    {
        void OnDialogDestroyed();
    }
}
