/*
 * Holds the issues that the structure template passes to the issues partial template.
 */
using Milanor.Building.Common.Model.Report;
using System.Collections.Generic;

namespace Milanor.Building.Common.ReportGenerator.ViewModel
{
    public class IssuesViewModel
    {
        public List<ReportDetailedIssue> Issues { get; set; }
        public bool ShowFullLocations { get; set; }
        /// <summary>
        /// Defaults to an empty list with full locations off, since the structure template sets
        /// only Issues.
        /// </summary>
        public IssuesViewModel()
        {
            Issues = new List<ReportDetailedIssue>();
            ShowFullLocations = false;
        }
    }
}
