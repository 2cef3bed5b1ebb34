/*
 * Ordered multimedium link owned by a contact through ContactId.
 */
namespace Milanor.Building.Common.Model
{
  public interface IContactMultimedium :
    IClientServerEntity, IMultimediumLink
  {
    int ContactId { get; set; }
  }
}
