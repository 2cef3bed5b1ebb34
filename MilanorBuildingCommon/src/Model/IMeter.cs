/*
 * Meter in a building, optionally placed in a location or apartment structure. It has an ordering
 * Index, a type, and text fields for reference, code, provider and comment.
 */
using System;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Model
{
  public interface IMeter : IClientServerEntity
  {
    string Label { get; set; }

    int? LocationStructureId { get; set; }
    int? ApartmentStructureId { get; set; }
    int BuildingStructureId { get; set; }
    int Index { get; set; }
    MeterType Type { get; set; }
    string Reference { get; set; }
    string Code { get; set; }
    string Provider { get; set; }
    string Comment { get; set; }
  }
}
