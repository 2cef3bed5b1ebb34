/*
 * Renders a report's cover icon as SVG markup and returns it after passing it through
 * SvgGenerator. Reports that are not inspections get the building icon, and an inspection's type
 * picks one of the Razor icon templates. The shown templates color the icon with the report
 * settings' table background color, or "#5b9bd5" when the settings are null.
 */
using Milanor.Building.Common.Enums;

using Milanor.Building.Common.Model.Report;

namespace Milanor.Building.Common.ReportGenerator.CoverIcons
{
    public static class CoverIconGenerator
    {
        public static string Generate(BaseReport baseReport)
        {
            // The building icon is rendered first, even when a case below replaces it, and it
            // stays for non-inspection reports or inspection types with no case.
            var result = new BuildingCoverIcon { Model = baseReport }.GenerateString();
            if(baseReport is InspectionReport report)
            {
                switch(report.Type)
                {
                    case InspectionType.CheckUp:
                        result = new CheckupCoverIcon { Model = baseReport }.GenerateString();
                        break;
                    case InspectionType.Checklist:
                        result = new ChecklistCoverIcon { Model = baseReport }.GenerateString();
                        break;
                    case InspectionType.Inspect:
                        result = new InspectCoverIcon { Model = baseReport }.GenerateString();
                        break;
                    case InspectionType.Janitor:
                        result = new JanitorCoverIcon { Model = baseReport }.GenerateString();
                        break;
                    case InspectionType.MeterReading:
                        result = new MeterReadingCoverIcon { Model = baseReport }.GenerateString();
                        break;
                    case InspectionType.QuickAudit:
                        result = new QuickAuditCoverIcon { Model = baseReport }.GenerateString();
                        break;
                    case InspectionType.QuickAuditLite:
                        // QuickAuditLite shares the checklist icon.
                        result = new ChecklistCoverIcon { Model = baseReport }.GenerateString();
                        break;
                    case InspectionType.Systems:
                        result = new SystemsCoverIcon { Model = baseReport }.GenerateString();
                        break;
                    case InspectionType.Intake:
                        result = new IntakeCoverIcon { Model = baseReport }.GenerateString();
                        break;
                }
            }

            // Every path ends here, so callers always get SvgGenerator's output rather than the
            // raw template string.
            return SvgGenerator.Generate(result);
        }
    }
}
