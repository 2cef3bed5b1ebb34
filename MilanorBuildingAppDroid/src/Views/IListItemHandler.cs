/*
 * Declares a generic callback through which a selected item of type T is passed to its handler.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Google.Android.Material.TextField;
using System;
using Milanor.Building.App.Droid.Components;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint;
using Milanor.Building.App.Droid.Components.Inspections.Evaluation;
using Milanor.Building.App.Droid.Components.Inspections.Finish;
using Milanor.Building.App.Droid.Components.Meters;
using Milanor.Building.App.Droid.Components.Multimedia;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Helpers;
using Microsoft.VisualBasic;
using TextView = Android.Widget.TextView;

namespace Milanor.Building.App.Droid.Views
{
    /// <summary>
    /// Because T is only an input, an IListItemHandler&lt;object&gt; can be assigned where an
    /// IListItemHandler&lt;string&gt; is expected, but not the reverse; variance applies only to
    /// reference types, so an IListItemHandler&lt;object&gt; cannot stand in for an
    /// IListItemHandler&lt;int&gt;.
    /// </summary>
    public interface IListItemHandler<in T>
    {
        /// <summary>
        /// Contravariant in T, so a handler for a base type can accept items of a derived type.
        /// </summary>
        void OnItemSelect(T value);
    }
}
