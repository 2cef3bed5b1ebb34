/*
 * Shared report data: building address, reference and image, business details and style settings.
 * ReportName can only be set by subclasses, which may also override it.
 */
namespace Milanor.Building.Common.Model.Report
{
    public class BaseReport
    {
        public IAddress BuildingAddress { get; set; }
        public string BuildingReference { get; set; }
        public IMultimedium BuildingMultimedium { get; set; }

        public ReportBusinessReportSettings ReportSettings { get; set; }
        public ReportBusiness ReportBusiness { get; set; }
        public virtual string ReportName { get; protected set; }
        public bool IncludeWatermark { get; set; }
    }
}
