/*
 * Inspection of a root structure, with its type and flow status and the device token and executor
 * involved. It records scheduled, started and executed times, comment, conditions and
 * instructions, an optional template checklist node, and weather and temperature stored as text.
 */
using System;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Model
{
  public interface IInspection : IClientServerEntity
  {
    int RootStructureId { get; set; }
    InspectionType Type { get; set; }
    InspectionFlowStatus FlowStatus { get; set; }

    string DeviceToken { get; set; }
    int? ExecutorLoginId { get; set; }
    DateTime? ScheduledOn { get; set; }
    DateTime? ExecutedOn { get; set; }
    string Comment { get; set; }
    string Conditions { get; set; }
    string Instructions { get; set; }
    DateTime? StartedOn { get; set; }
    int? TemplateChecklistNodeId { get; set; }
    string Weather { get; set; }
    string Temperature { get; set; }
  }
}
