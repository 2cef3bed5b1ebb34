/*
 * Ordered multimedium link owned by a meter reading.
 */
namespace Milanor.Building.Common.Model
{
  public interface IMeterReadingMultimedium :
    IClientServerEntity, IMultimediumLink
  {
    int MeterReadingId { get; set; }
  }
}
