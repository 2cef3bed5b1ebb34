/*
 * Holds a report location: optional structure id and location, element and checkpoint texts.
 */
namespace Milanor.Building.Common.Model.Report;

public class ReportBuildingLocation
{
    public int? StructureId { get; set; }
    public string? Location { get; set; }
    public string? Element { get; set; }
    public string? Checkpoint { get; set; }
}
