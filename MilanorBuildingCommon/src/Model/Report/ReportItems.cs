/*
 * Report-side item types: inspection elements and checkpoints that carry issues through
 * ReportIssueGroup, meter readings, and signatures. Elements and checkpoints decide whether they
 * appear in the main report or the appendix from the issue split. Checkpoints also appear in the
 * report when they have a comment, a value or multimedia. Meter readings derive a display label
 * and an emptiness test from their meter and their fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Milanor.Building.Common.Model.Report
{
    public class ReportInspectionElement : ReportIssueGroup
    {
        public int? Id { get; set; }

        public string Element { get; set; }

        /// <summary>
        /// An element appears in the report only if at least one of its issues has IncludedInReport
        /// set.
        /// </summary>
        public bool ShowInReport()
        {
            return ReportIssues.Any();
        }

        public bool ShowInAppendix()
        {
            return AppendixIssues.Any();
        }
    }

    public class ReportInspectionCheckPoint : ReportIssueGroup, IInspectionCheckPoint
    {
        public ReportInspectionCheckPoint()
        {
            // Starts with an empty list so that ShowInReport can call Any on it.
            Multimedia = new List<IMultimedium>();
        }

        public int? Id { get; set; }
        public DateTime? ClientCreatedOn { get; set; }
        public DateTime? ClientModifiedOn { get; set; }
        public int Version { get; set; }
        public int? CreatedBy { get; set; }

        public int? ModifiedBy { get; set; }
        public bool IsDeleted { get; set; }

        public int InspectionId { get; set; }

        public int? StructureId { get; set; }
        public int? TemplateChecklistNodeId { get; set; }

        public int TemplateCheckPointId { get; set; }

        public Enums.CheckPointValue? Value { get; set; }
        public DateTime? DateTimeValue { get; set; }
        public string Comment { get; set; }
        public bool Mandatory { get; set; }

        public int Index { get; set; }

        public List<IMultimedium> Multimedia { get; set; }

        public Model.Template.ICheckPoint TemplateCheckPoint { get; set; }

        public bool ShowInReport()
        {
            // Short-circuits from left to right. A checkpoint with no comment, no value according
            // to HasValue, no multimedia and only appendix issues is hidden here but still returns
            // true from ShowInAppendix.
            return !string.IsNullOrEmpty(Comment) || InspectionCheckPointExtension.HasValue(this) || Multimedia.Any() || ReportIssues.Any();
        }

        public bool ShowInAppendix()
        {
            return AppendixIssues.Any();
        }

        /// <summary>
        /// Counts all issues, both those for the report and those for the appendix.
        /// </summary>
        public bool HasIssues() => Issues?.Any() == true;
    }

    public class ReportMeterReading : IMeterReading
    {
        public int? Id { get; set; }
        public DateTime? ClientCreatedOn { get; set; }
        public DateTime? ClientModifiedOn { get; set; }
        public int Version { get; set; }
        public int? CreatedBy { get; set; }

        public int? ModifiedBy { get; set; }
        public bool IsDeleted { get; set; }
        public int MeterId { get; set; }
        public int? InspectionId { get; set; }

        public DateTime? DateTime { get; set; }
        public string Value { get; set; }

        public IMultimedium Multimedium { get; set; }
        public IMeterReading PreviousMeterReading { get; set; }
        public IMeter Meter { get; set; }

        public string LocationPath { get; set; }

        public string ApartmentLabel { get; set; }

        /// <summary>
        /// Uses the translated meter type when Meter.Label is null or empty. Meter must be non-null
        /// here, because Meter.Label is read unconditionally.
        /// </summary>
        public string Label => string.IsNullOrEmpty(Meter.Label)
             ? Translations.EnumTranslations.GetTranslation(Meter.Type)
             : Meter.Label;

        public bool IsEmpty()
        {
            if (Meter == null) return false;
            // Inside this class, DateTime resolves to the nullable property, so HasValue checks
            // whether a timestamp was recorded. A reading is empty only when it has no value text,
            // no timestamp and no multimedium.
            if (string.IsNullOrEmpty(Value) && !DateTime.HasValue && Multimedium == null)
                return true;

            return false;
        }
    }

    public class ReportInspectionSignature
    {
        public bool RefusesdToSign { get; set; }

        public IMultimedium Multimedium { get; set; }
        public IContact Contact { get; set; }
    }
}
