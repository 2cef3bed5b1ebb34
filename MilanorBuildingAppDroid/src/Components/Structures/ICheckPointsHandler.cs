/*
 * Declares a single parameterless callback, OnCheckPointsUpdated. It carries no ids, so it tells
 * the implementer only that an update happened and not which checkpoints changed.
 */
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Google.Android.Material.TextField;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Model;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Rules;
using AndroidX.Fragment.App;
using Android.Content.Res;

namespace Milanor.Building.App.Droid.Components.Structures
{
    public interface ICheckPointsHandler
    {
        void OnCheckPointsUpdated();
    }
}
