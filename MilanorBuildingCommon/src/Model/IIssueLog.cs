/*
 * Log entry for an issue, recording an optional status, a comment and a creation time.
 */
using System;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Model
{
  public interface IIssueLog : IClientServerEntity
  {
    int? IssueId { get; set; }
    IssueStatus? Status { get; set; }
    string Comment { get; set; }
    DateTime? Created { get; set; }
  }
}
