/*
 * Declares one callback, OnInspectionUpdated, taking a nullable inspection id, so an implementer
 * must handle a call that carries no id at all.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.ViewModel;
using Google.Android.Material.TextField;
using AndroidX.Fragment.App;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.Common.Translations;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common.Enums;
using Android.Text;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.Common.Model;
using Android.Content;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Interfaces;

namespace Milanor.Building.App.Droid.Components.Inspections.Inspection
{
    public interface IInspectionEditHandler
    {
        void OnInspectionUpdated(int? inspectionId);
    }
}
