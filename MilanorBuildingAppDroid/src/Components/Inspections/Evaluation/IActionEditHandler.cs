/*
 * Declares one callback, OnActionUpdated, that carries an action's id as a nullable Guid rather
 * than an integer, so an implementer must accept a call with no id.
 */
using System;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using Milanor.Building.Common.Model;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Google.Android.Material.TextField;
using Milanor.Building.Common.Helpers;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.Content;
using Milanor.Building.App.Droid.Components.Common;

namespace Milanor.Building.App.Droid.Components.Inspections.Evaluation
{
    public interface IActionEditHandler
    {
        void OnActionUpdated(Guid? id);
    }
}
