/*
 * Report document type plus a flag for whether it is selected.
 */
using Milanor.Building.App.ViewModel;

namespace Milanor.Building.App.Droid.Components.Inspections.Finish
{
    public class ReportTypeCheckItem : ReportDocumentType
    {
        public bool IsChecked { get; set; }
    }
}
