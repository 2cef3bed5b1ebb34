/*
 * Declares two setters for an EditStructureCheckpointItem, one for the mandatory flag and one for
 * visibility. Each takes the new bool value first and the target item second.
 */
using Android.Graphics.Drawables;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Model;
using Milanor.Building.App.ViewModel;
using System;
using Console = System.Console;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Widget;
using AndroidX.Fragment.App;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using Google.Android.Material.TextField;

namespace Milanor.Building.App.Droid.Components.Structures
{
    public interface IStructureCheckPointHandler
    {
        void SetMandatory(bool mandatory, EditStructureCheckpointItem item);

        void SetVisible(bool visible, EditStructureCheckpointItem item);
    }
}
