/*
 * Obsolete log entry for a building action, holding an optional status and creation time.
 */
using System;
using Milanor.Common.Enums;

namespace Milanor.Building.Common.Model
{
  [Obsolete("Use Maintenance.IActionLog instead")]
  public interface IBuildingActionLog : IClientServerEntity
  {
    int? ActionId { get; set; }
    ActionStatusType? Status { get; set; }
    DateTime? Created { get; set; }
  }
}
