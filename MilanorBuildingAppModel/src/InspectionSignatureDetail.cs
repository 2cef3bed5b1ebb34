/*
 * Pairs an inspection signature with the contact it belongs to.
 */
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.Model
{
    public class InspectionSignatureDetail
    {
        public InspectionSignature InspectionSignature { get; set; }
        public Contact Contact { get; set; }
    }
}
