/*
 * Adds to an inspection report the unit structure it covers, as an id, a loaded structure, a label
 * and a location path.
 */
namespace Milanor.Building.Common.Model.Report
{
    public class UnitInspectionReport : InspectionReport
    {
        public int UnitStructureId { get; set; }

        public ReportStructure UnitStructure { get; set; }

        public string UnitStructureLabel { get; set; }

        public string UnitStructureLocationPath { get; set; }
    }
}
