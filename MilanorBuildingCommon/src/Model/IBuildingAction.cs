using System;
using Milanor.Common.Enums;

namespace Milanor.Building.Common.Model
{
  /// <summary>
  /// This interface will be removed soon. Use IAction from the Maintenance project instead.
  /// </summary>
  [Obsolete("use Maintenance.IAction instead")]
  public interface IBuildingAction : IClientServerEntity
  {
    int? InterventionTeamId { get; set; }
    ActionType Type { get; set; }
    ActionStatusType Status { get; set; }
    UrgencyType? Urgency { get; set; }
    string Instructions { get; set; }
    string Feedback { get; set; }
    DateTime? DueDate { get; set; }
  }
}
