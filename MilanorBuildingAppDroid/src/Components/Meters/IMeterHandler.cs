/*
 * Declares meter callbacks that both take a nullable meter id: one for choosing a meter and one
 * after a meter changes. Either may therefore be called with no id.
 */
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Translations;
using Milanor.Building.App.Model;
using Android.Widget;
using AndroidX.Fragment.App;
using Android.Text.Style;
using Milanor.Building.Common.Helpers;
using Milanor.Building.Common.Enums;
using Milanor.Building.App.Droid.Views;
using Android.Util;
using Milanor.Common.Enums;

namespace Milanor.Building.App.Droid.Components.Meters
{
    public interface IMeterHandler
    {
        void OnMeterSelected(int? meterId);

        void OnMeterUpdated(int? id);
    }
}
