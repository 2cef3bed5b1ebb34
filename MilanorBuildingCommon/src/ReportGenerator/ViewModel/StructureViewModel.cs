/*
 * Feeds one structure, the inspection type and an appendix flag to the structure template.
 */
using Milanor.Building.Common.Model.Report;

namespace Milanor.Building.Common.ReportGenerator.ViewModel
{
    public class StructureViewModel
    {
        public ReportStructure Structure { get; set; }

        /// <summary>
        /// When true, the template uses appendix visibility rules and appendix issue lists instead
        /// of report ones.
        /// </summary>
        public bool IsAppendix { get; set; }
        public Enums.InspectionType InspectionType { get; set; }

    }
}
