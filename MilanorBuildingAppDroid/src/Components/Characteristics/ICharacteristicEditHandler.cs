/*
 * Declares a contract with two SetValue overloads for a CharacteristicDetail. One takes a
 * CharacteristicValue and the other a raw string, so an implementer must handle both typed and
 * free-text input. The interface has no access modifier, so it is internal to this assembly.
 */
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Rules;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Google.Android.Material.TextField;
using AndroidX.Fragment.App;
using Milanor.Building.Common.Helpers;

namespace Milanor.Building.App.Droid.Components.Characteristics
{
    interface ICharacteristicEditHandler
    {
        void SetValue(CharacteristicDetail characteristic, CharacteristicValue value);
        void SetValue(CharacteristicDetail characteristic, string value);
    }
}
