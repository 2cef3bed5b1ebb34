/*
 * One checkpoint of an inspection, built from a template checkpoint and optionally tied to a
 * structure and checklist node. It holds an optional value or date answer, a comment, a mandatory
 * flag and an ordering Index.
 */
using System;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Model
{
  public interface IInspectionCheckPoint : IClientServerEntity
  {
    int InspectionId { get; set; }
    int? StructureId { get; set; }
    int? TemplateChecklistNodeId { get; set; }
    int TemplateCheckPointId { get; set; }
    CheckPointValue? Value { get; set; }
    DateTime? DateTimeValue { get; set; }
    string Comment { get; set; }
    bool Mandatory { get; set; }
    int Index { get; set; }
  }
}
