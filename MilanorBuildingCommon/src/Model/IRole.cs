/*
 * Server-side role identified by its label.
 */
namespace Milanor.Building.Common.Model
{
  public interface IRole : IServerEntity
  {
    string Label { get; set; }
  }
}
