/*
 * Declares an image contract in which SetImage receives an Android Uri rather than bytes, and
 * OnImageUpdated takes no arguments. The interface has no access modifier, so it is internal to
 * this assembly.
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
using System;
using AndroidX.Fragment.App;
using Android.Text.Style;
using AView = Android.Views.View;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Model;
using Xamarin.Essentials;
using Milanor.Building.App.Droid.Components.Inspections.Finish;

namespace Milanor.Building.App.Droid.Components.Multimedia
{
    internal interface IMultimediumAuxiliaryHandler
    {
        void SetImage(Android.Net.Uri uri);

        void OnImageUpdated();
    }
}
