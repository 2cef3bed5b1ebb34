/*
 * Declares a one-method callback contract that lets a caller hand an inspection id to its
 * implementer, which decides how that inspection is opened.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Milanor.Building.App.Droid.Components.Inspections.Finish;
using Milanor.Building.Common.Model;
using Milanor.Building.App.Model;
using Milanor.Building.App.ViewModel;
using Google.Android.Material.Tabs;
using Google.Android.Material.FloatingActionButton;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.AppBar;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Components.Inspections.Inspection;
using AndroidX.Fragment.App;

namespace Milanor.Building.App.Droid.Components
{
    /// <summary>
    /// Opens the inspection with the given id.
    /// </summary>
    public interface IInspectionHandler
    {
        /// <summary>
        /// The id is a non-nullable int, so unlike the nullable ids of the other handlers, a caller
        /// cannot pass "no inspection".
        /// </summary>
        void SelectInspection(int inspectionId);
    }
}
