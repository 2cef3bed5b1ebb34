using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Adapters;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.ViewModel;
using Milanor.Building.App.ViewModel.Services;
using Milanor.Building.Common.Enums.Units;
using Milanor.Building.Common.Helpers;
using Milanor.Building.Common.Translations;
using System;
using Milanor.Building.App.Droid.Extensions.Commands;
using AndroidX.Fragment.App;
using Android.Text.Style;
using AView = Android.Views.View;
using Milanor.Building.App.Droid.CameraManager.Camera;
using Milanor.Building.App.Droid.CameraManager.Image.Interfaces;
using Milanor.Building.App.Droid.Components.Camera;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Helpers.Compressors;
using Milanor.Building.App.Droid.Utils;
using Milanor.Building.App.Model;
using Xamarin.Essentials;
using Milanor.Building.App.Droid.Components.Inspections.Finish;
using Milanor.Building.App.Model.Table.Multimedia;

namespace Milanor.Building.App.Droid.Components.Multimedia
{
    internal interface IMultimediumAuxiliaryHandler
    {
        /// <summary>
        /// Receives the uri of the chosen image.
        /// </summary>
        void SetImage(Android.Net.Uri uri);

        void OnImageUpdated();
    }
}
