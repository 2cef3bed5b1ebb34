/*
 * Declares a single callback, OnStructureContactUpdated, that takes a nullable structure contact
 * id, so an implementer must handle a call carrying no id.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Rules;
using Milanor.Building.Common.Translations;
using System;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Components.Common;
using Android.OS;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Helpers;
using Console = System.Console;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    public interface IStructureContactEditHandler
    {
        void OnStructureContactUpdated(int? id);
    }
}
