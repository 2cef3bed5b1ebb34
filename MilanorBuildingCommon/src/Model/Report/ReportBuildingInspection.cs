/*
 * Holds one building inspection for reports: id, type, optional execution time and executor name.
 */
using System;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Model.Report;

public class ReportBuildingInspection
{
    public int InspectionId { get; set; }
    public InspectionType Type { get; set; }
    public DateTime? ExecutedOn { get; set; }
    public string? ExecutedBy { get; set; }
}
