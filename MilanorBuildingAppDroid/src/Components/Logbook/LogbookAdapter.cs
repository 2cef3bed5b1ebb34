/*
 * Binds the logbook's inspection list to rows and sends row taps back to the screen that owns the
 * list. The adapter hands each row holder one InspectionDetail and the weak handler reference. The
 * holder fills its views from that detail and only lets executed inspections show the report
 * button and be tapped as a whole. A tap calls SelectInspection on the handler with the id stored
 * at bind time.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using Object = System.Object;
using View = Android.Views.View;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model;

namespace Milanor.Building.App.Droid.Components.Logbook
{
    internal class LogbookAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Replaced by the activity; the caller must call NotifyDataSetChanged after setting it.
        /// </summary>
        public List<InspectionDetail> Inspections { get; set; }

        public WeakReference<IInspectionHandler> Handler { get; set; }

        /// <summary>
        /// A null list counts as zero rows.
        /// </summary>
        public override int ItemCount => Inspections?.Count ?? 0;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var inspection = Inspections[position];
            var vh = (InspectionLogbookViewHolder)holder;

            vh.Inspection = inspection;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets the handler reference as it is at creation time; holders made
            // earlier keep the one they were given.
            return new InspectionLogbookViewHolder(parent) {Handler = Handler};
        }
    }

    internal class InspectionLogbookViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        /// <summary>
        /// Stored at bind time so OnClick knows which inspection to report, even after the holder
        /// is recycled for another row.
        /// </summary>
        private int _inspectionId;

        private readonly ImageView _typeIcon;
        private readonly TextView _statusView;
        private readonly TextView _dateView;
        private readonly TextView _labelView;
        private readonly TextView _typeView;
        private readonly ViewGroup _reportButtonLayout;
        private readonly TextView _reportButton;

        /// <summary>
        /// Write-only; assigning a detail rebinds every view at once through LoadView.
        /// </summary>
        public InspectionDetail Inspection { set => LoadView(value); }

        public WeakReference<IInspectionHandler> Handler { get; set; }

        public InspectionLogbookViewHolder(ViewGroup parent) : base(LayoutInflater.From(parent.Context)
            .Inflate(Resource.Layout.view_inspection_logbook, parent, false))
        {
            _typeIcon = ItemView.FindViewById<ImageView>(Resource.Id.iv_left_image);
            _statusView = ItemView.FindViewById<TextView>(Resource.Id.tv_status);
            _dateView = ItemView.FindViewById<TextView>(Resource.Id.date);
            _labelView = ItemView.FindViewById<TextView>(Resource.Id.tv_label);
            _typeView = ItemView.FindViewById<TextView>(Resource.Id.tv_type);
            _reportButton = ItemView.FindViewById<TextView>(Resource.Id.report_btn);
            _reportButtonLayout = ItemView.FindViewById<ViewGroup>(Resource.Id.report_btn_layout);

            // Both the report button and the whole row use the same OnClick and report the same
            // inspection id.
            _reportButton.SetOnClickListener(this);

            ItemView.SetOnClickListener(this);
        }

        private void LoadView(InspectionDetail inspection)
        {
            // Requires a non-null inspection id; a null Id throws here.
            _inspectionId = inspection.Inspection.Id.Value;

            _typeIcon.SetImageResource(inspection.Inspection.Type.GetDrawableResource());

            _statusView.Text = inspection.Inspection.FlowStatus.GetTranslation();

            // Shows the most advanced date known: executed, else started, else scheduled. The text
            // is null if all three are missing.
            _dateView.Text = (inspection.Inspection.ExecutedOn ?? inspection.Inspection.StartedOn ?? inspection.Inspection.ScheduledOn)?.ToShortDateString();

            _typeView.Text = inspection.Label;
            // The label view shows the executor's full name and stays empty when there is no
            // executor contact.
            _labelView.Text = inspection.ExecutorContact?.FullName();

            _reportButton.Text = Localization.ReportAvailable;

            // Only executed inspections show the report button and accept taps on the whole row.
            // This Clickable setting is applied after the constructor's SetOnClickListener, so it
            // is the value that stays in effect.
            var isExecuted = inspection.Inspection.FlowStatus == InspectionFlowStatus.Executed;
            _reportButtonLayout.Visibility = isExecuted ? ViewStates.Visible : ViewStates.Gone;
            ItemView.Clickable = isExecuted;
        }

        public void OnClick(View v)
        {
            // Does nothing if no handler was set or the activity has already been collected.
            Handler?.TryGetTarget()?.SelectInspection(_inspectionId);
        }
    }
}
