/*
 * Recycler view adapter that shows one inflated row per report type, each with a checkbox,
 * translated name and description. Each new holder receives the adapter's weak handler, so check
 * changes reach IInspectionReportTypeHandler.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using CheckBox = Android.Widget.CheckBox;
using View = Android.Views.View;

namespace Milanor.Building.App.Droid.Components.Inspections.Finish
{
    class InspectionReportTypeAdapter : RecyclerView.Adapter
    {
        public List<ReportTypeCheckItem> ReportTypeCheckItems { get; set; }
        public WeakReference<IInspectionReportTypeHandler> Handler { get; set; }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.ListItem_InspectionReportType, parent, false);
            return new InspectionReportTypeViewHolder(itemView) { Handler = Handler };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var inspectionReportTypeViewHolder = holder as InspectionReportTypeViewHolder;
            var checkItem = ReportTypeCheckItems[position];
            // ReportType is set before Checked because changing Checked can fire the holder's
            // listener, which reports the holder's current ReportType to the handler.
            inspectionReportTypeViewHolder.ReportType = checkItem.ReportType;
            inspectionReportTypeViewHolder.CheckBox.Checked = checkItem.IsChecked;
            // With a single report type the checkbox is hidden, though its checked state is still
            // bound.
            inspectionReportTypeViewHolder.CheckBox.Visibility = ReportTypeCheckItems.Count > 1 ? ViewStates.Visible : ViewStates.Gone;
            inspectionReportTypeViewHolder.Label.Text = EnumTranslations.GetTranslation(checkItem.ReportType);
            inspectionReportTypeViewHolder.Description.Text = checkItem.ReportTypeDescription;
        }

        public override int ItemCount => ReportTypeCheckItems?.Count ?? 0;
    }
}
