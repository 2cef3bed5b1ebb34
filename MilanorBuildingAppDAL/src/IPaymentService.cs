/*
 * Declares the two purchase-recording operations, one for App Store receipts and one for Play
 * Store orders.
 */
using System.Threading.Tasks;
using Milanor.Building.App.Model ;

namespace Milanor.Building.App.DAL
{
    public interface IPaymentService
    {
        Task AddAppStorePurchase(string appStoreReceipt, string productIdentifier);
        Task AddPlayStorePurchase(string packageName, string productIdentifier, string orderId);
    }
}
