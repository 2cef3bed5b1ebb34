/*
 * Defines selection modes with explicit values 0, 1 and 2. SingleAndMulti is a value of its own,
 * not a bitwise combination of Single and Multi.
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
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Translations;
using Google.Android.Material.TextField;
using Java.Util;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Components;
using Milanor.Building.App.Droid.Helpers;

namespace Milanor.Building.App.Droid.Views
{
    public enum SelectionMode
    {
        Single = 0,
        Multi = 1,
        SingleAndMulti = 2
    }
}
