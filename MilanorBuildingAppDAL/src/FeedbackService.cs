/*
 * Sends a user feedback message with device information to the server's feedback upload endpoint
 * and reports whether the server answered with a success code. A connectivity check against the
 * base API link runs first, and the upload runs on a thread-pool task. That task uses a web API
 * client built from the app info, the current login and the network client's HTTP handler.
 */
using System;
using System.Threading.Tasks;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Service;
using Milanor.Building.App.DAL.WebApi;
using Milanor.Common.Enums;

namespace Milanor.Building.App.DAL
{
	internal class FeedbackService : BaseService, IFeedbackService
	{
		readonly IAppProperties _appProperties;
		readonly IAppConnectivity _appConnectivity;
		readonly INetworkClientService _networkClientService;

		public FeedbackService(IAppProperties appProperties, IBuildingDatabase database, IErrorService errorService, IAppConnectivity appConnectivity, INetworkClientService networkClientService) : base(database, errorService)
		{
			_appProperties = appProperties;
			_appConnectivity = appConnectivity;
			_networkClientService = networkClientService;
		}

		public async Task<bool> SendFeedback(string message, string deviceInfo)
		{
			// Fails fast with a warning-level exception when the API host is unreachable, before
			// any request is built.
			if(!_appConnectivity.TestConnection(_appProperties.BaseApiLink))
				throw new MilanorBuildingException("No connection", null, ErrorType.NoConnection, SeverityType.Warning);
				
			bool success = false;
			try 
			{
				await Task.Run(async () => 
				{
					var webApiService = new WebApiService(_appProperties.GetAppInfo(), Database.CurrentLogin, _networkClientService.GetHttpClientHandler(), true);
					var feedbackResponse = await webApiService.Post<ServiceResponse>(_appProperties.BaseApiLink + "/Feedback/upload",
										 new FeedbackServiceRequest{
											Message = message,
											DeviceInfo = deviceInfo
										});
					success = feedbackResponse.Code == ErrorType.Success;
				});
			} 
			catch(Exception exception)
			{
				// The handler's return value is discarded, so unless it throws, a failure ends
				// with a false result.
				HandleException(exception, $"Failed to send feedback to server, message:'{message}'");
			}
			return success;
		}
	}
}
