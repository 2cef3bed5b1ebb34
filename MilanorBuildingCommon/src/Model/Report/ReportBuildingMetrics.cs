/*
 * Holds building counts for reports: floors and private, commercial and sub-living units.
 */
namespace Milanor.Building.Common.Model.Report;

public class ReportBuildingMetrics
{
    public int Floors { get; set; }
    public int PrivateUnits { get; set; }
    public int CommercialUnits { get; set; }
    public int SubLivingUnits { get; set; }
}
