/*
 * Maps inspection types to report types and builds a file name and a mail title for an inspection.
 * The name and title are made from the translated inspection type, the single-line address (or the
 * address label when that is empty) and the execution date in short date form.
 */
using System;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.Common.Extensions;

public static class InspectionExtension
{
    public static ReportType ToReportType(this InspectionType inspectionType)
    {

        // Eight inspection types share the full report; any type not listed throws
        // ArgumentOutOfRangeException.
        switch (inspectionType)
        {
            case InspectionType.CheckUp:
            case InspectionType.Inspect:
            case InspectionType.Checklist:
            case InspectionType.Systems:
            case InspectionType.Janitor:
            case InspectionType.QuickAudit:
            case InspectionType.QuickAuditLite:
            case InspectionType.QuickAuditOld:
                return ReportType.FullReport;
            case InspectionType.MeterReading:
                return ReportType.MetersReport;
            case InspectionType.Intake:
                return ReportType.IntakeReport;
            default:
                throw new ArgumentOutOfRangeException(nameof(inspectionType), inspectionType, null);
        }
    }
    
    public static string? GetFilenameString(this IInspection inspection, IShortAddress address)
    {
        // Returns null instead of throwing when either argument is null.
        if (inspection == null || address == null) return null;
        // Parts are ordered date, type, address and joined by underscores. Slashes in the date and
        // all spaces become underscores, and ", " separators in the address do too, so the address
        // "X Y, Z" ends as "X_Y_Z".
        return (inspection.ExecutedOn.HasValue ? inspection.ExecutedOn.Value.ToString("d").Replace("/", "_") + "_" : "") +
               EnumTranslations.GetTranslation(inspection.Type).Replace(' ', '_') + "_" +
               (string.IsNullOrEmpty(address.FormatToSingleline()) ? address.Label : address.FormatToSingleline().Replace(", ", "_").Replace(' ', '_'));
    }
    
    public static string? GetMailTitleString(this IInspection inspection, IShortAddress address)
    {
        if (inspection == null || address == null) return null;
        // Uses the same parts as the file name, but unaltered and separated by " - ", with the
        // localized report word after the type; the date part is omitted when ExecutedOn has no
        // value.
        return EnumTranslations.GetTranslation(inspection.Type) + " " + Localization.Report
                                                + " - " + (string.IsNullOrEmpty(address.FormatToSingleline()) ? address.Label : address.FormatToSingleline())
                                                + (inspection.ExecutedOn.HasValue ? " - " + inspection.ExecutedOn.Value.ToString("d") : "");
    }
}
