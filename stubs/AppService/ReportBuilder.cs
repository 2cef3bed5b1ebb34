// Stand-in for the app maker's web service: builds an inspection's report HTML from the stored rows with 005's report generator.
using System;

namespace Milanor.Building.AppServiceStandIn
{
    public static class ReportBuilder
    {
        public static string BuildHtml(Store store, Row login, Row inspection, Row document)
        {
            throw new NotSupportedException("Report generation waits for 005_MilanorBuildingCommon to compile.");
        }
    }
}
