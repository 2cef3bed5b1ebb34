/*
 * Identifies, by integer id, the inspection whose payment information is requested.
 */
namespace Milanor.Building.Common.Service
{
    public class PaymentInformationRequest
    {
        public int InspectionId { get; set; }
    }
}
