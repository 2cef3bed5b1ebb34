/*
 * Declares a callback receiving a non-nullable DateTime, unlike IDateTimeHandler, so every call
 * carries a concrete date and time value.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common.Translations;
using Google.Android.Material.TextField;
using AndroidX.Fragment.App;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Java.Lang;

namespace Milanor.Building.App.Droid.Views
{
    public interface IOnDateTimeSetListener
    {
        void OnDateTimeSet(DateTime dateTime);
    }
}
