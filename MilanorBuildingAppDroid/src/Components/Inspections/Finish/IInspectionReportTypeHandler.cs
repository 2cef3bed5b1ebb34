/*
 * Declares report-type callbacks. SelectReportType carries the type plus its new selected flag, so
 * one method handles both ticking and unticking; PreviewReport takes only the type.
 */
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Inspections.Finish
{
    public interface IInspectionReportTypeHandler
    {
        void SelectReportType(ReportType reportType, bool isSelected);
        void PreviewReport(ReportType reportType);
    }
}
