/*
 * Records a report generated for an inspection: its report type, generation time, whether an
 * issues appendix is included, and the optional multimedium that holds the file.
 */
using System;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using SQLite;

namespace Milanor.Building.App.Model.Table
{
    public class InspectionDocument : AClientServerEntity, IInspectionDocument
    {
        [ForeignKey(typeof(Inspection))]
        public int InspectionId { get; set; }

        [ForeignKey(typeof(Multimedium))]
        public int? MultimediumId { get; set; }

        public DateTime? GeneratedOn { get; set; }

        public ReportType Type { get; set; }

        /// <summary>
        /// Not stored; only MultimediumId persists the link.
        /// </summary>
        [Ignore]
        public IMultimedium Multimedium { get; set; }

        public bool IncludeIssuesAppendix { get; set; }
    }
}
