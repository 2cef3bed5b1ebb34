/*
 * Pair of optional coordinates, and either may be null on its own.
 */
namespace Milanor.Building.Common.Model
{
    public struct Location
    {
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
    }
}
