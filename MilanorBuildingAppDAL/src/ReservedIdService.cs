/*
 * Refills the local pools of reserved id ranges from the server. For each table name that
 * ReservedIdTableNameHelper finds, it sums how many ids remain in the locally stored ranges and
 * sends those counts to the reservedId endpoint. It then inserts each range the server returns
 * into the local ReservedIdRange table. A caller may supply one table request that replaces the
 * computed entry for its table. GetReservedIds does this on a thread-pool task and wraps any
 * failure in a plain Exception, while GetReservedIdsSync runs on the calling thread and lets
 * exceptions through unwrapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL.WebApi;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Service;
using Milanor.Common.Enums;
using static Milanor.Building.Common.Service.ReservedIdServiceRequest;

namespace Milanor.Building.App.DAL
{
    internal class ReservedIdService : IReservedIdService
    {
        private readonly IAppProperties _appProperties;
        private readonly IAppConnectivity _appConnectivity;
        private readonly IReadOnlyUserStoreService _userStoreService;
        private readonly INetworkClientService _networkClientService;

        public ReservedIdService(IAppProperties appProperties, IAppConnectivity appConnectivity, IReadOnlyUserStoreService userStoreService, INetworkClientService networkClientService)
        {
            _appProperties = appProperties;
            _appConnectivity = appConnectivity;
            _userStoreService = userStoreService;
            _networkClientService = networkClientService;
        }

        public async Task GetReservedIds(IBuildingDatabase buildingDatabase, IProgress<SyncProgress> syncProgress = null, ReservedIdTableRequest reservedIdTableRequest = null)
        {
            // Connectivity is tested before any work, so the NoConnection exception is raised
            // outside the try and reaches the caller unwrapped.
            if (!_appConnectivity.TestConnection(_appProperties.BaseApiLink))
                throw new MilanorBuildingException("No connection", null, ErrorType.NoConnection, SeverityType.Warning);

            try
            {
                await Task.Run(async () =>
                {
                    // The client authenticates with the login from the user store, not with
                    // anything from the database passed in.
                    var webApiService = new WebApiService(_appProperties.GetAppInfo(), _userStoreService.CurrentLogin, _networkClientService.GetHttpClientHandler(), true);
                    // All stored ranges are loaded once and then grouped by table name in memory.
                    var allCurrentReservedIds = buildingDatabase.Table<ReservedIdRange>().ToList();


                    var request = new ReservedIdServiceRequest { TableRequests = new List<ReservedIdTableRequest>() };
                    foreach (var reservedIdTableName in ReservedIdTableNameHelper.ReservedIdTableNames)
                    {
                        var reservedIdsForTable = allCurrentReservedIds.Where(t => t.TableName == reservedIdTableName).ToList();
                        var remainingIds = 0;
                        foreach (var reservedId in reservedIdsForTable)
                        {
                            // Each range adds EndId minus StartId. Ranges 100–150 and 200–210 for
                            // one table give 50 + 10 = 60 remaining ids, and a table with no
                            // stored ranges reports 0.
                            remainingIds += reservedId.EndId - reservedId.StartId;
                        }
                        request.TableRequests.Add(new ReservedIdTableRequest { TableName = reservedIdTableName, RemainingIds = remainingIds });
                    }

                    var webServiceUrl = _appProperties.BaseApiLink + "reservedId";
                    if (reservedIdTableRequest != null)
                    {
                        // The override removes the computed entry for the same table and is
                        // appended at the end, so that table appears once.
                        request.TableRequests.RemoveAll(e => e.TableName == reservedIdTableRequest.TableName);
                        request.TableRequests.Add(reservedIdTableRequest);
                    }
                    var response = await webApiService.Post<ReservedIdResponse<ReservedIdRange>>($"{webServiceUrl}", request);
                    if (response.Code == ErrorType.Success)
                    {
                        foreach (var reservedIdRange in response.ReservedIdRanges)
                        {
                            // Returned ranges are inserted as new rows; existing ranges are not
                            // removed here.
                            buildingDatabase.Insert(reservedIdRange);
                        }
                    }
                    else
                    {
                        // A non-success code becomes a MilanorBuildingException, which the catch
                        // below wraps like any other error.
                        throw new MilanorBuildingException($"Failed get ReservedIds from server: responseCode:'{response?.Code}'", null, ErrorType.GetLastReservedIdInRangeError);
                    }
                });
            }
            catch (Exception exception)
            {
                // The original exception, including a server-code failure, is kept as the
                // InnerException.
                throw new Exception("Failed get ReservedIds from server", exception);
            }
        }

        public void GetReservedIdsSync(IBuildingDatabase buildingDatabase, IProgress<SyncProgress> syncProgress = null, ReservedIdTableRequest reservedIdTableRequest = null)
        {
            if (!_appConnectivity.TestConnection(_appProperties.BaseApiLink))
                throw new MilanorBuildingException("No connection", null, ErrorType.NoConnection, SeverityType.Warning);

            var webApiService = new WebApiService(_appProperties.GetAppInfo(), _userStoreService.CurrentLogin, _networkClientService.GetHttpClientHandler(), true);
            // Builds the same request as GetReservedIds, but synchronously.
            var allCurrentReservedIds = buildingDatabase.Table<ReservedIdRange>().ToList();
            var request = new ReservedIdServiceRequest { TableRequests = new List<ReservedIdTableRequest>() };
            foreach (var reservedIdTableName in ReservedIdTableNameHelper.ReservedIdTableNames)
            {
                var reservedIdsForTable = allCurrentReservedIds.Where(t => t.TableName == reservedIdTableName).ToList();
                var remainingIds = 0;
                foreach (var reservedId in reservedIdsForTable)
                {
                    remainingIds += reservedId.EndId - reservedId.StartId;
                }
                request.TableRequests.Add(new ReservedIdTableRequest { TableName = reservedIdTableName, RemainingIds = remainingIds });
            }

            if (reservedIdTableRequest != null)
            {
                request.TableRequests.RemoveAll(e => e.TableName == reservedIdTableRequest.TableName);
                request.TableRequests.Add(reservedIdTableRequest);
            }
            var webServiceUrl = _appProperties.BaseApiLink + "reservedId";
            // Result blocks the calling thread until the post completes, and a failure in the post
            // surfaces wrapped in an AggregateException.
            var response = webApiService.Post<ReservedIdResponse<ReservedIdRange>>($"{webServiceUrl}",
                request).Result;
            if (response.Code == ErrorType.Success)
            {
                foreach (var reservedIdRange in response.ReservedIdRanges)
                {
                    buildingDatabase.Insert(reservedIdRange);
                }
            }
            else
            {
                // Unlike the async path, this exception carries no error type and is not wrapped.
                throw new MilanorBuildingException($"Failed get ReservedIds from server: responseCode:'{response?.Code}'");
            }
        }
    }
}
