/*
 * Declares picture callbacks. OnUpdateMultimedium returns a Task, so callers can await the work
 * done with the PictureData, while OnMultimediumUpdated is a plain synchronous notification.
 */
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Helpers;
using Milanor.Building.Common.Translations;
using System.Threading.Tasks;
using Android.Content.Res;
using Android.Text.Style;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Enums;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Components.Common;

namespace Milanor.Building.App.Droid.Components.Multimedia
{
    public interface IMultimediumHandler
    {
        Task OnUpdateMultimedium(PictureData pictureData);

        void OnMultimediumUpdated();
    }
}
