/*
 * Error report with type, severity, message and stack trace, optionally tied to a login. It does
 * not extend the synchronized entity contracts.
 */
using System;
using Milanor.Common.Enums;

namespace Milanor.Building.Common.Model
{
  public interface IError
  {
    int? Id { get; set; }
    ErrorType Type { get; set; }
    SeverityType Severity { get; set; }
    string Message { get; set; }
    string StackTrace { get; set; }
    int? LoginId { get; set; }
    DateTime? ClientCreatedOn { get; set; }
    int? CreatedBy { get; set; }
  }
}
