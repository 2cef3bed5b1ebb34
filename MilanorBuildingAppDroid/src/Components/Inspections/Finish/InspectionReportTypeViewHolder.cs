/*
 * Row holder for one report type choice. It finds its checkbox, label, description and preview
 * button by id and reports user actions to a weakly held handler. A click on the row becomes a
 * checkbox click, and the resulting check change calls SelectReportType with the bound ReportType.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Components.Inspections.Finish
{
    class InspectionReportTypeViewHolder : RecyclerView.ViewHolder, View.IOnClickListener, CompoundButton.IOnCheckedChangeListener
    {
        public CheckBox CheckBox { get; private set; }
        public TextView Label { get; private set; }
        public TextView Description { get; private set; }
        public Button PreviewButton { get; private set; }
        public ReportType ReportType { get; set; }
        public WeakReference<IInspectionReportTypeHandler> Handler { get; set; }
        
        public InspectionReportTypeViewHolder(View view) : base(view)
        {
            view.SetOnClickListener(this);
            CheckBox = view.FindViewById<CheckBox>(Resource.Id.inspectionReportTypeCheckbox);
            Label = view.FindViewById<TextView>(Resource.Id.inspectionReportTypeLabel);
            Description = view.FindViewById<TextView>(Resource.Id.inspectionReportTypeDescription);
            PreviewButton = view.FindViewById<Button>(Resource.Id.inspectionReportTypePreviewButton);
            // The preview button starts hidden but stays wired; when shown, its click calls
            // PreviewReport.
            PreviewButton.Visibility = ViewStates.Gone;
            
            CheckBox.SetOnCheckedChangeListener(this);
            PreviewButton.SetOnClickListener(this);
        }
        
        public void OnClick(View v)
        {
            // Each notification is skipped when Handler or its target is null.
            if (v == PreviewButton)
                Handler?.TryGetTarget()?.PreviewReport(ReportType);
            if (v == ItemView)
                CheckBox.PerformClick();
        }

        public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            Handler?.TryGetTarget()?.SelectReportType(ReportType, isChecked);
        }
    }
}
