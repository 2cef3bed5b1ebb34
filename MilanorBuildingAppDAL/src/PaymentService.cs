/*
 * Sends in-app purchase records to a back-end Web API, either as an App Store receipt or as a Play
 * Store package and order. Each method first tests connectivity against BaseApiLink and throws a
 * ConnectionFailed exception if that fails. It then builds a fresh WebApiService from the app
 * info, the current login and an HTTP handler, and posts a request object to a Payment endpoint.
 * Any later failure, including a response code other than Ok, is rethrown as a plain Exception
 * that wraps the cause.
 */
using System;

using System.Threading.Tasks;

using Milanor.Building.App ;
using Milanor.Building.App.DAL.WebApi;
using Milanor.Building.Common;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Service;
using Milanor.Common.Enums;
namespace Milanor.Building.App.DAL
{
    /// <summary>
    /// Keeps only the injected services, so concurrent calls share nothing but those collaborators.
    /// </summary>
    public class PaymentService : IPaymentService
    {
        


        private readonly IAppProperties _appProperties;
        private readonly IAppConnectivity _appConnectivity;
        private readonly IReadOnlyUserStoreService _userStoreService;
        private readonly Milanor.Building.Common.Service.INetworkClientService _networkClientService;



        public PaymentService(IAppProperties appProperties, IAppConnectivity appConnectivity, IReadOnlyUserStoreService userStoreService, INetworkClientService networkClientService)
        {
            _appProperties = appProperties;
            _appConnectivity = appConnectivity;
            _userStoreService = userStoreService;
            _networkClientService = networkClientService;
        }




        /// <summary>
        /// Sends an App Store receipt and product identifier to the back end. The connectivity
        /// check runs before the try block, so a missing connection surfaces as a
        /// MilanorBuildingException with ConnectionFailed rather than as the generic wrapper.
        /// </summary>
        public async Task AddAppStorePurchase(string appStoreReceipt, string productIdentifier)
        {
            if (!_appConnectivity.TestConnection(_appProperties.BaseApiLink))
                throw new MilanorBuildingException("No connection", errorType: ErrorType.ConnectionFailed, severityType: SeverityType.LittleProblem);
            try
            {
                // The client is built on every call, so it uses whatever CurrentLogin holds at
                // that moment.
                var webServiceClient = new WebApiService(_appProperties.GetAppInfo(), _userStoreService.CurrentLogin,_networkClientService.GetHttpClientHandler(), true);
                var request = new AddAppStorePurchaseRequest()
                {
                    AppStoreReceipt = appStoreReceipt,
                    ProductIdentifier = productIdentifier
                };

                // AddSlashIfNeeded makes a base ending in "api" and one ending in "api/" both
                // resolve to "api/Payment/AddAppstorePurchase".
                var response = await webServiceClient.Post<ServiceResponse>(_appProperties.BaseApiLink.AddSlashIfNeeded() + $"Payment/AddAppstorePurchase", request);
                // This throw sits inside the try, so the caller receives it as the InnerException
                // of the generic wrapper, not directly.
                if (response.Code != ErrorType.Ok)
                    throw new MilanorBuildingException($"Failed adding purchase: responseCode:'{response?.Code}'", errorType: ErrorType.Connection);
            }
            catch (Exception ex)
            {
                // Callers that catch only MilanorBuildingException will not see failures from
                // here; the original error stays available as InnerException.
                throw new Exception("Failed adding purchase!", ex);
            }
        }
        /// <summary>
        /// Follows the same sequence as the App Store method: connectivity test outside the try,
        /// then client, request, post and code check inside it.
        /// </summary>
        public async Task AddPlayStorePurchase(string packageName, string productIdentifier, string orderId)
        {
            if (!_appConnectivity.TestConnection(_appProperties.BaseApiLink))
                throw new MilanorBuildingException("No connection", errorType: ErrorType.ConnectionFailed, severityType: SeverityType.LittleProblem);
            try
            {
                var webServiceClient = new WebApiService(_appProperties.GetAppInfo(), _userStoreService.CurrentLogin, _networkClientService.GetHttpClientHandler(), true);
                var request = new AddPlayStorePurchaseRequest()
                {
                    PackageName = packageName,
                    ProductIdentifier = productIdentifier,
                    OrderId = orderId
                };

                // Only the endpoint name and the request fields differ from the App Store call.
                var response = await webServiceClient.Post<ServiceResponse>(_appProperties.BaseApiLink.AddSlashIfNeeded() + $"Payment/AddPlaystorePurchase", request);
                if (response.Code != ErrorType.Ok)
                    throw new MilanorBuildingException($"Failed adding purchase: responseCode:'{response?.Code}'", errorType: ErrorType.Connection);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed adding purchase!", ex);
            }
        }
    }
}
