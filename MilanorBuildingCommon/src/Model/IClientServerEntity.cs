/*
 * Adds a nullable Id and client-side creation and modification times to the base synchronized
 * fields.
 */
using System;
namespace Milanor.Building.Common.Model
{
  public interface IClientServerEntity : IClientServerBaseEntity
  {
    int? Id { get; set; }
    DateTime? ClientCreatedOn { get; set; }
    DateTime? ClientModifiedOn { get; set; }
  }
}
