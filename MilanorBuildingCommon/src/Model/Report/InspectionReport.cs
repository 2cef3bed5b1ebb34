/*
 * Builds the data behind an inspection report from the inspection's own fields, a tree of report
 * structures, an optional checklist and a list of meter readings. Most queries start from
 * GetReportStructuresFlatList, which flattens every root structure, and then add checkpoints,
 * elements or issues found on those structures and on the checklist nodes. From these it derives
 * metrics, issue lists, per-template checkpoint summaries, grouped meter readings and the numbers
 * of the report's sections. GetIssueSummary changes the Issues lists of the structures it visits
 * when Type is Inspect.
 */
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Milanor.Building.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Milanor.Building.Common.Model.Report
{
    public class InspectionReport : BaseReport, IInspection
    {
        /// <summary>
        /// Structures and MeterReadings have private setters, so they are created here and are
        /// never null after construction. InspectionContacts is not initialised and stays null
        /// until it is assigned.
        /// </summary>
        public InspectionReport()
        {
            Structures = new List<ReportStructure>();
            MeterReadings = new List<ReportMeterReading>();
        }

        /// <summary>
        /// Appends each root's AsFlatList in the order of Structures, so all structures under the
        /// first root come before those under the second. An empty Structures list gives an empty
        /// result.
        /// </summary>
        public List<ReportStructure> GetReportStructuresFlatList()
        {
            var result = new List<ReportStructure>();

            foreach (var rootLevelStructure in Structures)
            {
                result.AddRange(rootLevelStructure.AsFlatList());
            }

            return result;
        }

        #region IInspection
        public int? Id { get; set; }
        public DateTime? ClientCreatedOn { get; set; }
        public DateTime? ClientModifiedOn { get; set; }
        public int Version { get; set; }
        public int? CreatedBy { get; set; }
        public int? ModifiedBy { get; set; }
        public bool IsDeleted { get; set; }
        public int RootStructureId { get; set; }
        public InspectionType Type { get; set; }
        public InspectionFlowStatus FlowStatus { get; set; }
        public string DeviceToken { get; set; }
        public int? ExecutorLoginId { get; set; }
        public DateTime? ScheduledOn { get; set; }
        public DateTime? ExecutedOn { get; set; }
        public string Comment { get; set; }
        public string Conditions { get; set; }
        public string Instructions { get; set; }
        public string Weather { get; set; }
        public string Temperature { get; set; }
        public DateTime? StartedOn { get; set; }
        public int? TemplateChecklistNodeId { get; set; }
        #endregion

        #region Report
        /// <summary>
        /// Structures that have been inspected/checked
        /// </summary>
        public List<ReportStructure> Structures { get; private set; }
        public IContact ExecutorContact { get; set; }
        public List<KeyValuePair<StructureContactType?, IContact>> InspectionContacts { get; set; }
        public List<ReportMeterReading> MeterReadings { get; private set; }
        public ReportInspectionSignature InspectionSignature { get; set; }
        public ReportChecklistNode Checklist { get; set; }
        public bool IncludeIssuesAppendix { get; set; }
        public override string ReportName
        {
            // When a checklist is set, its label is added after the translated type with " - "
            // between them. Without a checklist, only the translated type is used.
            get => Checklist != null ? EnumTranslations.GetTranslation(Type) + " - " + Checklist.Label : EnumTranslations.GetTranslation(Type);
        }

        /// <summary>
        /// NewIssueCount counts only the issues whose InspectionId equals this report's Id. It is a
        /// subset of IssueCount, which also includes issues from other inspections.
        /// </summary>
        public Summary GetInspectionMetrics()
        {
            var issues = GetReportIssues();
            var checkpoints = GetAllCheckPoints();

            Summary result = new Summary
            {
                CheckPointCount = checkpoints.Count,
                CheckPointWithValuesCount = checkpoints.Count(c => c.HasValue()),
                MandatoryCheckPointCount = checkpoints.Count(c => c.Mandatory),
                IssueCount = issues.Count,
                NewIssueCount = issues.Count(i => i.InspectionId == Id)
            };

            return result;
        }

        /// <summary>
        /// Collects issues in a fixed order: first from flattened structures, then from checkpoints
        /// (on both structures and checklist), then from elements.
        /// </summary>
        public List<ReportDetailedIssue> GetReportIssues()
        {
            var result = new List<ReportDetailedIssue>();

            var structuresWithIssues = GetReportStructuresFlatList().Where(s => s.ReportIssues.Any());
            var checkPointsWithIssues = GetAllCheckPoints().Where(c => c.ReportIssues.Any());
            var elementsWithIssues = GetAllElements().Where(e => e.ReportIssues.Any());

            result.AddRange(structuresWithIssues.SelectMany(s => s.ReportIssues));
            result.AddRange(checkPointsWithIssues.SelectMany(s => s.ReportIssues));
            result.AddRange(elementsWithIssues.SelectMany(s => s.ReportIssues));

            return result;
        }


        /// <summary>
        /// Follows the same order and sources as GetReportIssues, but reads AppendixIssues instead
        /// of ReportIssues.
        /// </summary>
        public List<ReportDetailedIssue> GetAppendixIssues()
        {
            var result = new List<ReportDetailedIssue>();

            var structuresWithIssues = GetReportStructuresFlatList().Where(s => s.AppendixIssues.Any());
            var checkPointsWithIssues = GetAllCheckPoints().Where(c => c.AppendixIssues.Any());
            var elementsWithIssues = GetAllElements().Where(e => e.AppendixIssues.Any());

            result.AddRange(structuresWithIssues.SelectMany(s => s.AppendixIssues));
            result.AddRange(checkPointsWithIssues.SelectMany(s => s.AppendixIssues));
            result.AddRange(elementsWithIssues.SelectMany(s => s.AppendixIssues));

            return result;
        }

        /// <summary>
        /// Returns checkpoints from structures first, then checkpoints from checklist nodes. Nodes
        /// with a null CheckPoints list are skipped. A missing checklist adds nothing.
        /// </summary>
        public List<ReportInspectionCheckPoint> GetAllCheckPoints()
        {
            var checkpointsOnStructures = GetReportStructuresFlatList().Where(s => s.CheckPoints != null);

            var checkpointsOnChecklist = Checklist?.GetAllNodes(false)
                                                .Where(s => s.CheckPoints != null) ?? new List<ReportChecklistNode>();

            var checkpointList1 = checkpointsOnStructures.SelectMany(s => s.CheckPoints).ToList();
            var checkpointList2 = checkpointsOnChecklist.SelectMany(cn => cn.CheckPoints).ToList();

            return checkpointList1.Concat(checkpointList2).ToList();
        }

        /// <summary>
        /// Concatenates the Elements of every flattened structure in flat-list order.
        /// </summary>
        public List<ReportInspectionElement> GetAllElements()
        {
            var structureList = GetReportStructuresFlatList().ToList();
            var elementList = structureList.SelectMany(s => s.Elements).ToList();

            return elementList;
        }

        /// <summary>
        /// Counts only the children of the first root structure that show a title for this
        /// inspection Type. Other roots are not counted. With no roots or no children the count is
        /// 0.
        /// </summary>
        public int TotalStructureTitleNumbers()
        {
            int result = 0;
            foreach (var childrenStructure in Structures?.FirstOrDefault()?.Children ?? new List<ReportStructure>())
            {
                if (childrenStructure.ShowTitleInReport(Type)) result++;
            }

            return result;
        }

        /// <summary>
        /// Report is filled with Structures on first 0...n 
        /// afterwards Titles are appended, MeterTitle is fixed start, always first
        /// </summary>
        /// <returns></returns>
        public int TitleNumberForMeters()
        {
            // The meters section comes right after the structure titles. For example, 3 titled
            // children puts meters at number 4.
            return TotalStructureTitleNumbers() + 1;
        }

        public int TitleNumberForSignatures()
        {
            // Adds one number for the meters section only when meter readings exist. With 3 titled
            // children and readings the result is 3 + 1 + 2 = 6; without readings it is 5.
            int result = TotalStructureTitleNumbers();
            if (MeterReadings?.Any() == true) result++;

            return result + 2;
        }

        public int TitleNumberForInspectionMetrics()
        {
            // Metrics take the number just before signatures, for example 5 when signatures are 6.
            return TitleNumberForSignatures() - 1;
        }

        /// <summary>
        /// Keys by structure id or meter type, using only readings that pass the filter. Location
        /// and PrivateUnit fall back to BuildingStructureId when the more specific id is null. A
        /// grouping type not covered by the switch returns an empty dictionary.
        /// </summary>
        private static Dictionary<int, List<ReportMeterReading>> GetGroupedMeterReadings(
                                List<ReportMeterReading> meterReadings, MeterGroupingType meterGroupingType,
                                Func<ReportMeterReading, bool> filter)
        {
            var groupedMeterReadings = new Dictionary<int, List<ReportMeterReading>>();

            switch (meterGroupingType)
            {
                case MeterGroupingType.Location:
                    {
                        groupedMeterReadings = meterReadings
                                             .Where(filter)
                                             .GroupBy(mr => mr.Meter.LocationStructureId ?? mr.Meter.BuildingStructureId)
                                             .ToDictionary(e => e.Key, e => e.ToList());
                        break;
                    }
                case MeterGroupingType.MeterType:
                    {
                        groupedMeterReadings = meterReadings
                                           .Where(filter)
                                           .GroupBy(mr => (int)mr.Meter.Type)
                                           .ToDictionary(e => e.Key, e => e.ToList());
                        break;
                    }

                case MeterGroupingType.PrivateUnit:
                    {
                        groupedMeterReadings = meterReadings
                                           .Where(filter)
                                           .GroupBy(mr => mr.Meter.ApartmentStructureId ?? mr.Meter.BuildingStructureId)
                                           .ToDictionary(e => e.Key, e => e.ToList());

                        break;
                    }
            }

            return groupedMeterReadings;
        }

        public Dictionary<int, List<ReportMeterReading>> GetGroupeCorelMeterReadings(MeterGroupingType meterGroupingType)
        {
            // Uses every reading, whether empty or filled in.
            return GetGroupedMeterReadings(MeterReadings, meterGroupingType, (rmr) => true);
        }

        /// <summary>
        /// Uses only readings where IsEmpty is true. GetGroupedFilledInMeterReadings below takes
        /// the complement, so the two together cover every reading.
        /// </summary>
        public Dictionary<int, List<ReportMeterReading>> GetGroupedEmptyMeterReadings(MeterGroupingType meterGroupingType)
        {
            return GetGroupedMeterReadings(MeterReadings, meterGroupingType, (rmr) => rmr.IsEmpty());
        }

        public Dictionary<int, List<ReportMeterReading>> GetGroupedFilledInMeterReadings(MeterGroupingType meterGroupingType)
        {
            return GetGroupedMeterReadings(MeterReadings, meterGroupingType, (rmr) => !rmr.IsEmpty());
        }

        public bool ShowEmptyMeterReadings()
        {
            // Empty readings are shown only for meter-reading inspections.
            return Type == InspectionType.MeterReading;
        }

        public IEnumerable<CheckpointSummary> GetCheckpointSummaryByTemplate()
        {
            var allCheckpoints = GetAllCheckPoints();
            // Groups by template label, so checkpoints from different templates that share a label
            // are counted together. Each group's label and value type come from its first member.
            var groupedCheckpoints = allCheckpoints.GroupBy(e => e.TemplateCheckPoint.Label, e => e);
            var rezult = new List<CheckpointSummary>();

            foreach (var item in groupedCheckpoints)
            {
                rezult.Add(new CheckpointSummary
                {
                    Label = item.First()?.TemplateCheckPoint.Label,
                    ValueType = item.First()?.TemplateCheckPoint.ValueType,
                    CheckpointsTotalNumber = item.Count(),
                    CheckpointsWithAValue = item.Count(c => c.HasValue()),
                    CheckpointsWithNegativeValues = item.Count(DoesCheckpointHaveNegativeValue)
                });
            }

            return rezult;
        }

        /// <summary>
        /// A checkpoint without a value never counts as negative. Otherwise the business rule
        /// decides, using the template's value type and the value.
        /// </summary>
        private bool DoesCheckpointHaveNegativeValue(ReportInspectionCheckPoint inspectionCheckPoint)
        {
            if (!inspectionCheckPoint.Value.HasValue) return false;
            return CheckPointBusinessRules.IsNegativeAttentionPoint(inspectionCheckPoint.TemplateCheckPoint.ValueType, inspectionCheckPoint.Value.Value);
        }

        /// <summary>
        /// Visits every flattened structure and makes a group for it when at least one of these
        /// holds: the structure has its own issues, one of its checkpoints has issues, or it is a
        /// root while the checklist has issues. Each group's path is built with " / " between
        /// parts. Only root groups get the checklist attached.
        /// </summary>
        public List<IssuesByStructure> GetIssueSummary()
        {
            var issueGroups = new List<IssuesByStructure>();
            var structureList = GetReportStructuresFlatList();

            foreach (var structureOrCheckpoint in structureList)
            {
                // only structures must have at least one issue and the checklist degined checkpoints
                if (structureOrCheckpoint?.Issues?.Any() == true || structureOrCheckpoint?.CheckPoints?.Any(c => c.Issues.Any()) == true ||
                    structureOrCheckpoint?.Parent == null && Checklist?.HasIssues() == true)
                {
                    var issueGrouping = new IssuesByStructure
                    {
                        Structure = structureOrCheckpoint,
                        StructurePath = structureOrCheckpoint.GetPath(" / ", true, false, structureOrCheckpoint.SiteStructureId.HasValue, false)
                    };
                    issueGroups.Add(issueGrouping);

                    if (structureOrCheckpoint.Parent == null) issueGrouping.Checklist = Checklist;


                    // group checkpoints
                    foreach (var checkpoint in structureOrCheckpoint.CheckPoints?.Where(c => c.Issues.Any()) ?? Enumerable.Empty<ReportInspectionCheckPoint>())
                    {
                        // For Inspect reports, checkpoint issues are merged into the structure's
                        // own Issues so they take part in the element and category grouping below.
                        // For other types, each checkpoint with issues gets its own group keyed by
                        // its template checkpoint.
                        if(Type == InspectionType.Inspect)
                        {
                            structureOrCheckpoint.Issues.AddRange(checkpoint.Issues);                          
                        }
                        else
                        {
                            var checkPointGrouping = new IssuesByCheckPoint { CheckPoint = checkpoint.TemplateCheckPoint };
                            checkPointGrouping.Issues.AddRange(checkpoint.Issues);

                            issueGrouping.IssuesByCheckPoints.Add(checkPointGrouping);
                        }
                        
                    }

                    // inspections group by elements and the rest by issue categories
                    if (Type == InspectionType.Inspect)
                    {
                        // Groups issues that carry an element id by that id. Only groups whose
                        // element is found in the flattened list are moved out of the structure's
                        // Issues. Issues whose element is not found stay on the structure and fall
                        // through to category grouping.
                        var issuesGroupedByElement = structureOrCheckpoint.Issues
                                                                    .Where(i => i.ElementStructureId != null)
                                                                    .GroupBy(i => i.ElementStructureId);

                        foreach (var groupByElement in issuesGroupedByElement)
                        {
                            var structure = structureList.Find(s => s.Id == groupByElement.Key);
                            if (structure != null)
                            {
                                // remove children issues only fro structures from the parent
                                structureOrCheckpoint.Issues.RemoveAll(i => groupByElement.Contains(i));

                                issueGrouping.IssuesByElements.Add(new IssuesByElement
                                {
                                    Element = structure,
                                    Issues = groupByElement.ToList()
                                });
                            }
                        }
                    }

                    // all structures and the rest of the issues not grouped by Element on structures will at least be group by Category
                    var issuesGroupedByCategory = structureOrCheckpoint.Issues
                                                .GroupBy(i => i.Category);

                    // Every issue still on the structure is grouped by category. For Inspect
                    // reports this covers what element grouping left behind. For other types it
                    // covers all of the structure's own issues.
                    foreach (var groupByCategory in issuesGroupedByCategory)
                    {
                        var issuesByCategory = new IssuesByCategory
                        {
                            Category = groupByCategory.Key
                        };
                        issuesByCategory.Issues.AddRange(groupByCategory.ToList());

                        issueGrouping.IssuesByCategories.Add(issuesByCategory);
                    }
                }
            }

            return issueGroups;
        }

        /// <summary>
        /// Lists multimedia from all flattened structures first, then the multimedium of each meter
        /// reading that has one.
        /// </summary>
        public List<IMultimedium> GetAllMultimedia()
        {
            var result = GetReportStructuresFlatList().SelectMany(s => s.GetAllMultimedia()).Concat(
                                MeterReadings.Where(mr => mr.Multimedium != null)
                                             .Select(mr => mr.Multimedium)
                ).ToList();

            return result;
        }

        #endregion
    }
}
