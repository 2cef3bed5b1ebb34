/*
 * One reading of a meter, optionally taken during an inspection, with the value kept as a string.
 */
using System;

namespace Milanor.Building.Common.Model
{
  public interface IMeterReading : IClientServerEntity
  {
    int MeterId { get; set; }
    int? InspectionId { get; set; }
    DateTime? DateTime { get; set; }
    string Value { get; set; }
  }
}
