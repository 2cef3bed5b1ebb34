/*
 * Holds a Play Store purchase's package name, product identifier and order id, all as plain
 * strings.
 */
namespace Milanor.Building.Common.Service
{
    public class AddPlayStorePurchaseRequest
    {
        public string PackageName { get; set; }

        public string ProductIdentifier { get; set; }

        public string OrderId { get; set; }
    }
}
