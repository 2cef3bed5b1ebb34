/*
 * Obsolete link between a building action and a multimedium, ordered by Index.
 */
using System;
namespace Milanor.Building.Common.Model
{
  [Obsolete("This feature has been removed since 2020")]
  public interface IBuildingActionMultimedium : IClientServerEntity
  {
    int ActionId { get; set; }
    int MultimediumId { get; set; }
    int Index { get; set; }
  }
}
