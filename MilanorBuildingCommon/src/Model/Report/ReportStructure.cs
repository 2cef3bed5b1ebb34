/*
 * A report-side structure tree node, such as a site, building or private units, that also holds
 * its own issues, checkpoints, elements, multimedia and characteristics. Visibility queries decide
 * for each inspection type whether a node's content appears in the main report or in the appendix.
 * Title queries extend this to descendants, so a heading is kept when only a child has content.
 * Numbering, level and path helpers walk upward through Parent, so links must be consistent: a
 * node's Parent must list that node in Children. Meter-reading inspections never show any
 * structure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Translations;
using Newtonsoft.Json;

namespace Milanor.Building.Common.Model.Report
{
    public class ReportStructure : ReportIssueGroup, IStructure
    {
        public ReportStructure()
        {
            Children = new List<ReportStructure>();
            CheckPoints = new List<ReportInspectionCheckPoint>();
            Multimedia = new List<IMultimedium>();
            Elements = new List<ReportInspectionElement>();
        }

        /// <summary>
        /// True when this node or any descendant has appendix content, so ancestors keep their
        /// headings.
        /// </summary>
        public bool ShowTitleInAppendix(Enums.InspectionType inspectionType)
        {
            if (ShowInAppendix(inspectionType)) return true;

            foreach (var e in Children)
            {
                if (e.ShowTitleInAppendix(inspectionType)) return true;
            }

            return false;
        }

        /// <summary>
        /// Same rule as the appendix version, applied to main-report content.
        /// </summary>
        public bool ShowTitleInReport(Enums.InspectionType inspectionType)
        {
            if (ShowInReport(inspectionType)) return true;

            foreach (var e in Children)
            {
                if (e.ShowTitleInReport(inspectionType)) return true;
            }

            return false;
        }

        /// <summary>
        /// MeterReading short-circuits to false. Otherwise any one of the comment, characteristics,
        /// checkpoints, elements, multimedia or report issues is enough, and each of those checks
        /// applies its own inspection-type rule.
        /// </summary>
        public bool ShowInReport(Enums.InspectionType inspectionType)
        {
            return inspectionType != Enums.InspectionType.MeterReading && (!string.IsNullOrEmpty(InspectionComment) ||
                   ShowCharacteristicsInReport(inspectionType) ||
                   ShowParentCharacteristicsInReport(inspectionType) ||
                   ShowCheckpointsInReport(inspectionType) ||
                   ShowElementsInReport(inspectionType) ||
                   ShowMultimediaInReport(inspectionType) ||
                   ShowIssuesInReport());
        }

        public bool ShowInAppendix(Enums.InspectionType inspectionType)
        {
            // Consults only this node's own appendix issues. The checkpoint and element appendix
            // checks are not called here.
            return inspectionType != Enums.InspectionType.MeterReading && ShowIssuesInAppendix();
        }

        /// <summary>
        /// Never true for checklist inspections. A non-root node needs at least one medium, but a
        /// root needs at least two. For example, a root with one photo gives false, while a child
        /// with one photo gives true.
        /// </summary>
        public bool ShowMultimediaInReport(Enums.InspectionType inspectionType)
            => !ChecklistBusinessRules.IsChecklistInspection(inspectionType) && ((Parent != null && Multimedia?.Any() == true) || Multimedia?.Count > 1);

        /// <summary>
        /// Characteristics appear only for Intake inspections. A null list counts as empty.
        /// </summary>
        public bool ShowCharacteristicsInReport(Enums.InspectionType inspectionType) => inspectionType == Enums.InspectionType.Intake && Characteristics?.Any() == true;

        public bool ShowParentCharacteristicsInReport(Enums.InspectionType inspectionType) => inspectionType == Enums.InspectionType.Intake && ParentCharacteristics?.Any() == true;

        /// <summary>
        /// Elements count only for Inspect inspections. For every other type this returns false
        /// without looking at the elements.
        /// </summary>
        public bool ShowElementsInReport(Enums.InspectionType inspectionType)
        {
            if (inspectionType == Enums.InspectionType.Inspect)
            {
                foreach (var e in Elements)
                {
                    if (e.ShowInReport()) return true;
                }
            }

            return false;
        }

        public bool ShowElementsInAppendix(Enums.InspectionType inspectionType)
        {
            if (inspectionType == Enums.InspectionType.Inspect)
            {
                foreach (var e in Elements)
                {
                    if (e.ShowInAppendix()) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Ignores inspectionType and is true whenever any checkpoint exists.
        /// </summary>
        public bool ShowCheckpointsInReport(Enums.InspectionType inspectionType) => CheckPoints?.Any() == true;

        public bool ShowCheckpointsInAppendix(Enums.InspectionType inspectionType)
        {
            foreach (var c in CheckPoints)
            {
                if (c.ShowInAppendix()) return true;
            }

            return false;
        }

        public bool ShowIssuesInReport()
        {
            return ReportIssues.Any();
        }

        public bool ShowIssuesInAppendix()
        {
            return AppendixIssues.Any();
        }

        public int GetLevel()
        {
            // The root is level 1, its children are level 2, and so on.
            var levelCount = (Parent?.GetLevel() ?? 0) + 1;
            return levelCount;
        }

        public string GetNumeric(Enums.InspectionType inspectionType, bool isAppendix)
        {
            // The root gets no number. For example, the second visible child of the third visible
            // child of the root gets "3.2.".
            if (Parent == null) return "";

            var indexInParent = IndexInParent(inspectionType, isAppendix);
            var res = $"{Parent?.GetNumeric(inspectionType, isAppendix)}{indexInParent}.";
            return res;
        }

        /// <summary>
        /// Counts only visible siblings up to and including this node. A node that is not visible
        /// itself gets the same index as the last visible sibling before it.
        /// </summary>
        int IndexInParent(Enums.InspectionType inspectionType, bool isAppendix)
        {
            var index = 0;
            foreach (var child in Parent.Children)
            {
                // && binds tighter than ||, so this reads as (report mode and shown in report) or
                // (appendix mode and shown in appendix).
                if (!isAppendix && child.ShowTitleInReport(inspectionType) || (isAppendix && child.ShowTitleInAppendix(inspectionType))) index++;
                // A reference comparison, because the class defines no == operator.
                if (child == this) return index;
            }

            // Reached when Parent.Children does not contain this node.
            throw new MilanorBuildingException($"Failed getting {nameof(IndexInParent)}, the reportItem is not its parent children list");
        }

        /// <summary>
        /// Pre-order list that starts with this node.
        /// </summary>
        public List<ReportStructure> AsFlatList()
        {
            var list = new List<ReportStructure> { this };
            foreach (var child in Children)
            {
                list.AddRange(child.AsFlatList());
            }

            return list;
        }

        public string GetPath(string seperator = " / ", bool topDown = false, bool withSiteLabel = false, bool withBuildingLabel = false, bool withPrivateUnitsLabel = false)
        {
            // Collected from this node up to the root, so the default order is bottom-up, and
            // topDown reverses it.
            var list = new List<IStructure> { this };

            var p = this;
            while (p.Parent != null)
            {
                p = p.Parent;
                list.Add(p);
            }

            if (topDown) list.Reverse();

            // Building and Site entries are dropped only while more than one entry remains, and
            // Site is checked after Building has been removed. Example: Site > Building > Room
            // gives "Room", but a Building directly under a Site gives the Site label.
            if (!withBuildingLabel && list.Count > 1) list.RemoveAll(s => s.Type == Enums.StructureType.Building);
            if (!withSiteLabel && list.Count > 1) list.RemoveAll(s => s.Type == Enums.StructureType.Site);
            // PrivateUnits entries are removed regardless of count, so a path made only of such a
            // node comes out empty.
            if (!withPrivateUnitsLabel) list.RemoveAll(s => s.Type == Enums.StructureType.PrivateUnits);

            return string.Join(seperator, list.Select(s => s.Label));
        }

        public List<IMultimedium> GetAllMultimedia()
        {
            // Own media first, then the media of the issues, then the media of the checkpoints.
            // Element issues are not included, and duplicates are kept.
            return Multimedia.Concat(Issues.SelectMany(i => i.Multimedia)).Concat(CheckPoints.SelectMany(c => c.Multimedia)).ToList();
        }

        public int? Id { get; set; }
        public DateTime? ClientCreatedOn { get; set; }
        public DateTime? ClientModifiedOn { get; set; }
        public int Version { get; set; }
        public int? CreatedBy { get; set; }

        public int? ModifiedBy { get; set; }
        public bool IsDeleted { get; set; }
        public string Label { get; set; }

        public Enums.StructureType Type { get; set; }

        public int? ParentStructureId { get; set; }

        public int? BuildingStructureId { get; set; }

        public int? SiteStructureId { get; set; }

        public int? AddressId { get; set; }
        public string IconReference { get; set; }

        public int Index { get; set; }
        public int? TemplateStructureId { get; set; }

        public string Description { get; set; }
        public string Reference { get; set; }
        public int? NumberOfRooms { get; set; }

        /// <summary>
        /// The Obsolete attribute makes any code that uses this property raise a compiler warning.
        /// </summary>
        [Obsolete] public string Surface { get; set; }
        public decimal? SurfaceArea { get; set; }

        public Guid? Guid { get; set; }

        /// <summary>
        /// Null for the root. GetNumeric, IndexInParent, GetLevel and GetPath all rely on this
        /// link.
        /// </summary>
        public ReportStructure Parent { get; set; }

        public List<ReportStructure> Children { get; private set; }

        public List<ReportInspectionCheckPoint> CheckPoints { get; private set; }

        /// <summary>
        /// Getter-only and assigned once in the constructor, so the list is never null.
        /// </summary>
        public List<ReportInspectionElement> Elements { get; }

        public List<IMultimedium> Multimedia { get; private set; }

        public string InspectionComment { get; set; }

        /// <summary>
        /// Null until set. The Show checks use ?. and treat null as empty.
        /// </summary>
        public List<ReportStructureCharacteristicCategory> Characteristics { get; set; }

        public List<ReportStructureCharacteristicCategory> ParentCharacteristics { get; set; }
    }
}
