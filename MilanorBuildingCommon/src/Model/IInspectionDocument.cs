/*
 * Report document for an inspection, with its report type, an issues-appendix flag, and an
 * optional multimedium and generation time.
 */
using System;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Model
{
  public interface IInspectionDocument : IClientServerEntity
  {
    int InspectionId { get; set; }
    int? MultimediumId { get; set; }
    DateTime? GeneratedOn { get; set; }
    ReportType Type { get; set; }
    bool IncludeIssuesAppendix { get; set; }
  }
}
