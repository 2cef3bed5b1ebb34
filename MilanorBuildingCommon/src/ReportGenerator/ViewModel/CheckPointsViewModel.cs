/*
 * Carries check points and the appendix flag into the check-points partial template.
 */
using Milanor.Building.Common.Model.Report;
using System.Collections.Generic;

namespace Milanor.Building.Common.ReportGenerator.ViewModel
{
    public class CheckPointsViewModel
    {
        public List<ReportInspectionCheckPoint> CheckPoints { get; set; }
        public bool IsAppendix { get; set; }
    }
}
