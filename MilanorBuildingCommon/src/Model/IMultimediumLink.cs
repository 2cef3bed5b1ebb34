/*
 * Shared shape for link entities: which multimedium is linked and its position by Index.
 */
namespace Milanor.Building.Common.Model
{
  public interface IMultimediumLink
  {
    int MultimediumId { get; set; }
    int Index { get; set; }
  }
}
