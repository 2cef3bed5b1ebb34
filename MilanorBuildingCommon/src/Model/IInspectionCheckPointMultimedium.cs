/*
 * Ordered multimedium link owned by an inspection checkpoint.
 */
namespace Milanor.Building.Common.Model
{
  public interface IInspectionCheckPointMultimedium :
    IClientServerEntity, IMultimediumLink
  {
    int InspectionCheckPointId { get; set; }
  }
}
