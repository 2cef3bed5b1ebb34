/*
 * Declares an internal callback with a nullable structure contact id and a required integer
 * contact id. Every call therefore names a contact, but it may lack a structure contact id.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Translations;
using Google.Android.Material.Tabs;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Helpers;
using Milanor.Building.App.Model.Table;
using Java.Util;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    internal interface IStructureContactInfoHandler
    {
        void OnStructureContactSelected(int? structureContactId, int contactId);
    }
}
