/*
 * Shows a vertically scrolling checklist of report types, with all data held by an adapter that
 * every constructor creates through Initialize. ReportTypeCheckItems must be set before
 * CheckedReportTypes, because the latter only ticks entries already in the adapter's list. Each
 * setter refreshes the whole adapter.
 */
using Android.Content;
using Android.Util;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Milanor.Building.App.Droid.Components.Inspections.Finish
{
    public class InspectionReportTypeListView : RecyclerView
    {
        private InspectionReportTypeAdapter _adapter;

        public WeakReference<IInspectionReportTypeHandler> ReportTypeHandler
        {
            // Only a weak reference is handed to the adapter, so the list does not keep the
            // handler alive.
            set => _adapter.Handler = value;
        }

        public List<Milanor.Building.App.ViewModel.ReportDocumentType> ReportTypeCheckItems
        {
            set
            {
                // Each view-model entry is copied into a new check item, so the previous item
                // objects are discarded along with whatever checked state they held.
                _adapter.ReportTypeCheckItems = value
                    .Select(rdt => new ReportTypeCheckItem
                    {
                        ReportType = rdt.ReportType,
                        ReportTypeDescription = rdt.ReportTypeDescription
                    })
                    .ToList();

                _adapter.NotifyDataSetChanged();
            }
        }

        public List<ReportType> CheckedReportTypes
        {
            set
            {
                foreach (var reportTypeCheckItem in _adapter.ReportTypeCheckItems)
                {
                    // Only sets ticks and never clears them: an item absent from value keeps its
                    // current state, and a null value throws.
                    if (value.Contains(reportTypeCheckItem.ReportType))
                        reportTypeCheckItem.IsChecked = true;
                }

                _adapter.NotifyDataSetChanged();
            }
        }

        public InspectionReportTypeListView(Context context) : base(context)
        {
            Initialize();
        }

        public InspectionReportTypeListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public InspectionReportTypeListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs,
            defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            SetLayoutManager(new LinearLayoutManager(Context));
            SetAdapter(_adapter = new InspectionReportTypeAdapter());
        }
    }
}
