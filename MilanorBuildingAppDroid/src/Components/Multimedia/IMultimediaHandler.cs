/*
 * Declares one parameterless callback, OnMultimediaUpdated, that gives no detail of what changed.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.ViewModel;

namespace Milanor.Building.App.Droid.Components.Multimedia
{
    public interface IMultimediaHandler
    {
        void OnMultimediaUpdated();
    }
}
