/*
 * Extends ReportIssue with details used only in reports: creation time, author name, actions,
 * multimedia, element and checkpoint labels, and an inclusion flag. The constructor starts Actions
 * and Multimedia as empty lists so they are not null before they are filled.
 */
using Milanor.Common.Enums;
using System;
using System.Collections.Generic;


namespace Milanor.Building.Common.Model.Report
{
    public class ReportDetailedIssue : ReportIssue
    {
        public ReportDetailedIssue()
        {
            Actions = new List<ReportAction>();
            Multimedia = new List<IMultimedium>();
        }

        #region Report
        public DateTime? CreatedOn { get; set; }
        public List<ReportAction> Actions { get; set; }
        public IEnumerable<IMultimedium> Multimedia { get; set; }
        public string CreatedByFullName { get; set; }

        public bool IncludedInReport { get; set; }

        public string ElementStructureLabel { get; set; }
        public string TemplateCheckPointLabel { get; set; }
        #endregion
    }
}
