/*
 * Signature of a contact for an inspection, with an optional multimedium and a flag for refusing
 * to sign.
 */
namespace Milanor.Building.Common.Model
{
  public interface IInspectionSignature : IClientServerEntity
  {
    int InspectionId { get; set; }
    int ContactId { get; set; }
    int? MultimediumId { get; set; }
    bool RefusesdToSign { get; set; }
  }
}
