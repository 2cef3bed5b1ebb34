/*
 * Declares split-view callbacks taking a nullable id and an optional type string that defaults to
 * null, so callers may pass the id alone.
 */
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Extensions;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Helpers;

namespace Milanor.Building.App.Droid.Components.Common
{
    public interface ISplitViewHandler
    {
        void ShowDetail(int? id, string type = null);

        void UpdateMaster(int? id, string type = null);
    }
}
