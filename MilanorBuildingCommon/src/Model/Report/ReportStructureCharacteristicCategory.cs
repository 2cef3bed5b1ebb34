/*
 * A labelled group of characteristics, shown for a structure only in Intake inspections.
 */
using System.Collections.Generic;

namespace Milanor.Building.Common.Model.Report
{
    public class ReportStructureCharacteristicCategory
    {
        public string Label { get; set; }
        public List<ReportStructureCharacteristic> Characteristics { get; set; }
    }
}
