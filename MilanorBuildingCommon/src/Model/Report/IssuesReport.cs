/*
 * Data holders that group detailed issues by structure, category, checkpoint and element, with
 * summary counters and the issue report itself. ReportIssueGroup owns one issue list and splits it
 * on each issue's IncludedInReport flag into a main-report view and an appendix view, and the
 * category and checkpoint groups inherit that split. The constructors create empty lists so
 * callers can add to them without null checks. IssuesByStructure bundles the three groupings for
 * one structure with an optional checklist tree.
 */
using System.Collections.Generic;
using System.Linq;

namespace Milanor.Building.Common.Model.Report
{
    public class IssuesByStructure
    {
        public IStructure Structure { get; set; }
        public string StructurePath { get; set; }
        public List<IssuesByCategory> IssuesByCategories { get; set; }
        public List<IssuesByCheckPoint> IssuesByCheckPoints { get; set; }
        public List<IssuesByElement> IssuesByElements { get; set; }

        public IssuesByStructure()
        {
            IssuesByCategories = new List<IssuesByCategory>();
            IssuesByCheckPoints = new List<IssuesByCheckPoint>();
            IssuesByElements = new List<IssuesByElement>();
        }

        public ReportChecklistNode Checklist { get; set; }
    }

    public class IssuesByCategory : ReportIssueGroup
    {
        public Enums.IssueCategoryType Category { get; set; }
    }

    public class IssuesByCheckPoint : ReportIssueGroup
    {
        public Model.Template.ICheckPoint CheckPoint { get; set; }
    }

    public class IssuesByElement
    {
        public IStructure Element { get; set; }
        public List<ReportDetailedIssue> Issues { get; set; }

        public IssuesByElement()
        {
            Issues = new List<ReportDetailedIssue>();
        }
    }


    public class CheckpointSummary
    {
        public string Label { get; set; }

        public System.ValueType ValueType { get; set; }

        /// <summary>
        /// The three counters start at zero, so a summary that nothing has counted into reads as 0
        /// of 0.
        /// </summary>
        public int CheckpointsWithAValue { get; set; } = 0;

        public int CheckpointsWithNegativeValues { get; set; } = 0;

        public int CheckpointsTotalNumber { get; set; } = 0;
    }

    public class Summary
    {
        public int IssueCount { get; set; }
        public int NewIssueCount { get; set; }
        public int MandatoryCheckPointCount { get; set; }
        public int CheckPointCount { get; set; }
        public int CheckPointWithValuesCount { get; set; }

        public string CheckpointsLine
        {
            // Example: with CheckPointWithValuesCount 3, CheckPointCount 10 and
            // MandatoryCheckPointCount 4 this yields "3/10 (4 …)", where the last word is the
            // localized Mandatory text lower-cased in the current culture.
            get { return $"{CheckPointWithValuesCount}/{CheckPointCount} ({MandatoryCheckPointCount} {Translations.Localization.Mandatory.ToLower()})"; }
        }
    }

    public abstract class ReportIssueGroup
    {
        public ReportIssueGroup()
        {
            Issues = new List<ReportDetailedIssue>();
        }

        /// <summary>
        /// Only the constructor assigns this list, so callers can add to it but never replace it.
        /// </summary>
        public List<ReportDetailedIssue> Issues { get; private set; }

        /// <summary>
        /// Builds a new filtered list on every access, so adding to the returned list does not
        /// change Issues.
        /// </summary>
        public List<ReportDetailedIssue> ReportIssues => Issues.Where(i => i.IncludedInReport).ToList();

        /// <summary>
        /// The complement of ReportIssues, so each issue lands in exactly one of the two views.
        /// </summary>
        public List<ReportDetailedIssue> AppendixIssues => Issues.Where(i => !i.IncludedInReport).ToList();
    }

    public class IssuesReport : BaseReport
    {
        public int? InspectionId { get; set; }

        public List<ReportDetailedIssue> Issues { get; set; }

        /// <summary>
        /// Default name, which a derived class can replace through the protected setter.
        /// </summary>
        public override string ReportName { get; protected set; } = "Issue report";
    }
}
