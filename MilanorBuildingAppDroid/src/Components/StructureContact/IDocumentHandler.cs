/*
 * Declares a callback for choosing a ContactDocument. A same-named interface in the Buildings
 * namespace takes BuildingDocumentDetails instead, so a file's using directives decide which one
 * it sees.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Google.Android.Material.TextField;
using AndroidX.Fragment.App;
using Android.Content;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    public interface IDocumentHandler
    {
        void OnDocumentSelected(ContactDocument document);
    }
}
