/*
 * Obsolete join entity pairing an issue with an action, where either identifier may be unset.
 */
using System;
namespace Milanor.Building.Common.Model
{
  /// <summary>
  /// Use Maintenance.IIssueAction
  /// </summary>
  [Obsolete("Use Maintenance.IIssueAction")]
  public interface IBuildingIssueAction : IClientServerEntity
  {
    int? IssueId { get; set; }
    int? ActionId { get; set; }
  }
}
