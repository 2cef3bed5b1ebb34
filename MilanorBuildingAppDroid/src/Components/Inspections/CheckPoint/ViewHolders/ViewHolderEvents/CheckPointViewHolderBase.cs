/*
 * Declares the callback contracts that checkpoint rows use to report user actions to their owner.
 * One interface covers value, date-time, issue, comment and multimedia events on a checkpoint,
 * another reports a tapped multimedium, and a third delivers a row's data once a value is chosen.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderData;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderEvents;
using Milanor.Building.App.Droid.Components.Multimedia;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Rules;
using System;
using System.Security.Principal;

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderEvents
{
    /// <summary>
    /// Callbacks from checkpoint rows. A null value or dateTime means the field was cleared.
    /// </summary>
    public interface ICheckPointViewHolderEventHandler
    {
        /// <summary>
        /// The Select methods carry the new value as a separate argument, so the implementer gets
        /// both the checkpoint and what was picked for it.
        /// </summary>
        void SelectCheckPointValue(Model.InspectionCheckPointDetail checkPoint, CheckPointValue? value);
        void SelectCheckPointDateTime(Model.InspectionCheckPointDetail checkPoint, DateTime? dateTime);
        void AddIssue(Model.InspectionCheckPointDetail checkPoint);
        /// <summary>
        /// The Update methods receive only the checkpoint, so any changed comment, date-time or
        /// multimedia must be read from the checkpoint object itself.
        /// </summary>
        void UpdateCheckPointComment(Model.InspectionCheckPointDetail checkPoint);
        void UpdateCheckPointDateTime(Model.InspectionCheckPointDetail checkPoint);
        void UpdateCheckPointMultimedia(Model.InspectionCheckPointDetail checkPoint);
    }

    public interface ISectionTitleDetailEventHandler
    {
        /// <summary>
        /// Receives the tapped multimedium.
        /// </summary>
        void SelectMultimedium(Multimedium multimedium);
    }
}

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderEvents
{
    /// <summary>
    /// Unlike the handler above, this receives the row's data wrapper instead of a checkpoint and a
    /// separate value.
    /// </summary>
    public interface ICheckPointViewHolderValueSelectedEventHandler
    {
        /// <summary>
        /// Called with the row data once a checkpoint value has been chosen.
        /// </summary>
        void OnCheckPointValueSelected(CheckPointViewHolderData checkPointViewHolderData);
    }
}
