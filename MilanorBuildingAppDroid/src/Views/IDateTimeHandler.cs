/*
 * Declares a single callback, OnSelectDate, that receives a nullable DateTime. A call may
 * therefore carry no date, and the implementer must handle null rather than assume a value.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common.Translations;
using Milanor.Common.Culture;
using Milanor.Building.Common.Enums;
using Milanor.Building.App.Droid.Helpers;
using Google.Android.Material.TextField;
using Microsoft.VisualBasic;
using File = Java.IO.File;
using Color = Android.Graphics.Color;

namespace Milanor.Building.App.Droid.Views
{
    public interface IDateTimeHandler
    {
        void OnSelectDate(DateTime? dateTime);
    }
}
