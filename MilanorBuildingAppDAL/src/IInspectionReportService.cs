/*
 * Declares building an inspection report; meter readings are in and the issues appendix is out
 * unless the caller says otherwise.
 */
using Milanor.Building.Common.Model.Report;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface IInspectionReportService
    {
        Task<InspectionReport> GetInspectionReport(int inspectionId, bool includeMeterReadings = true,
           bool includeIssuesAppendix = false);
    }
}
