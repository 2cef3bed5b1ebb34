/*
 * Log entry of an inspection, optionally per structure, with start and stop times and coordinates
 * stored as strings.
 */
using System;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Model
{
  public interface IInspectionLog : IClientServerEntity
  {
    int InspectionId { get; set; }
    int? StructureId { get; set; }
    InspectionLogType Type { get; set; }
    DateTime? Start { get; set; }
    DateTime? Stop { get; set; }
    string StartCoordinates { get; set; }
    string StopCoordinates { get; set; }
  }
}
