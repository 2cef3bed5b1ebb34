/*
 * Holds an App Store receipt string and the product identifier it goes with.
 */
namespace Milanor.Building.Common.Service
{
    public class AddAppStorePurchaseRequest
    {
        public string AppStoreReceipt { get; set; }
        public string ProductIdentifier { get; set; }
    }
}
