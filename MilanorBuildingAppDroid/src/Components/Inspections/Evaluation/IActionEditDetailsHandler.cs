/*
 * Declares change callbacks for an action's details. Urgency arrives as a nullable UrgencyType, so
 * it may be null; the action type is a required ActionType; the intervention team id is a nullable
 * Guid and may also be absent.
 */
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Google.Android.Material.TextField;
using System;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.ViewModel;
using AndroidX.Fragment.App;
using Milanor.Building.Common.Helpers;

namespace Milanor.Building.App.Droid.Components.Inspections.Evaluation
{
    public interface IActionEditDetailsHandler
    {
        void OnUrgencyChanged(UrgencyType? urgency);

        void OnActionTypeChanged(ActionType actionType);

        void OnInterventionTeamChanged(Guid? interventionTeamId);
    }
}
