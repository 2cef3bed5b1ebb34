/*
 * Name and address of the business shown on a report.
 */
namespace Milanor.Building.Common.Model.Report
{
    public class ReportBusiness
    {
        public string Name { get; set; }
        public IAddress Address { get; set; }
    }
}
