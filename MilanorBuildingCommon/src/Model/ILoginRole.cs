/*
 * Assigns a role to a login, with an optional root structure.
 */
namespace Milanor.Building.Common.Model
{
  public interface ILoginRole : IServerEntity
  {
    int LoginId { get; set; }
    int RoleId { get; set; }
    int? RootStructureId { get; set; }
  }
}
