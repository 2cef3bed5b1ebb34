/*
 * Declares contact function callbacks. OnFunctionSelected carries a nullable structure contact id,
 * while OnFunctionUpdated takes no arguments, so it only signals that an update happened and not
 * which function.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Translations;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Model;
using Google.Android.Material.TextField;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.Fragment.App;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    public interface IContactFunctionHandler
    {
        void OnFunctionSelected(int? structureContactId);

        void OnFunctionUpdated();
    }
}
