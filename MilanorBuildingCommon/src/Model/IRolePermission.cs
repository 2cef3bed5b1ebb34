/*
 * Pairs a role with a single permission value.
 */
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Model
{
  public interface IRolePermission : IServerEntity
  {
    int RoleId { get; set; }
    Permission Permission { get; set; }
  }
}
