/*
 * Holds one checkpoint entry for reports: label, value, element, URL, and optional location and
 * comment.
 */
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Model.Report;

public class ReportBuildingNegativeCheckpoint
{
    public string Label { get; set; }
    public CheckPointValue Value { get; set; }
    public string Element { get; set; }
    public string? Location { get; set; }
    public string Url { get; set; }
    public string? Comment { get; set; }
}
