/*
 * Full address contract that adds optional coordinates and a building enterprise number to the
 * short address.
 */
using Milanor.Common.Enums;

namespace Milanor.Building.Common.Model
{
  public interface IAddress : IShortAddress
  {
    decimal? Latitude { get; set; }
    decimal? Longitude { get; set; }

    string BuildingEnterpriseNumber { get; set; }
  }
}
