/*
 * Uploads the local SQLite database to the server's recovery endpoint. UploadDatabase first checks
 * connectivity to the API, then runs the upload on a thread-pool task. Upload picks the
 * corrupted-database copy when one exists and the live database file otherwise. Recover then sends
 * the bytes as a multipart file post authenticated with the current login.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Milanor.Building.Common.Model;
using Milanor.Common.Enums;
using Milanor.Building.Common.Service;

namespace Milanor.Building.App.DAL
{
    internal class RecoveryService : BaseService, IRecoveryService
    {
        private readonly IAppConnectivity _appConnectivity;
        private readonly IAppProperties _appProperties;
        private readonly INetworkClientService _networkClientService;

        public RecoveryService(IBuildingDatabase database, IErrorService errorService, IAppConnectivity appConnectivity, IAppProperties appProperties, INetworkClientService networkClientService) :
            base(database, errorService)
        {
            _appConnectivity = appConnectivity;
            _appProperties = appProperties;
            _networkClientService = networkClientService;
        }

        public async Task UploadDatabase()
        {
            // A missing connection surfaces as a warning-level NoConnection exception. It is
            // raised before the try, so it does not pass through HandleException.
            if (!_appConnectivity.TestConnection(_appProperties.BaseApiLink))
                throw new MilanorBuildingException("No connection", null, ErrorType.NoConnection, SeverityType.Warning);
            try
            {
                await Task.Run(async () =>
                {
                    await Upload();
                });
            }
            catch (Exception exception)
            {
                // Any failure inside the upload is reported, and the result of HandleException is
                // thrown to the caller.
                throw HandleException(exception, "Failed to upload database file.");
            }
        }

        private async Task<ServiceResponse> Upload()
        {
            // The corrupted copy takes precedence. It is deleted only after Recover completes
            // without throwing, so a failed upload leaves it in place for the next attempt.
            if (File.Exists(_appProperties.GetCorruptedDatabaseFilePath()))
            {
                var corruptedDatabaseFile = File.ReadAllBytes(_appProperties.GetCorruptedDatabaseFilePath());
                var result = await Recover("database_corrupt.sqlite3", corruptedDatabaseFile);
                File.Delete(_appProperties.GetCorruptedDatabaseFilePath());
                return result;
            }
            
            // With no corrupted copy, the whole live database file is read into memory.
            var databaseFile = File.ReadAllBytes(_appProperties.GetDatabaseFilePath());
            return await Recover("database.sqlite3", databaseFile);
        }

        private async Task<ServiceResponse> Recover(string fileName, byte[] file)
        {
            var webApiService = new WebApi.WebApiService(_appProperties.GetAppInfo(), Database.CurrentLogin, _networkClientService.GetHttpClientHandler(), true);

            var files = new List<WebApi.WebApiService.PostFileParameter>();
            // A null byte array sends the request with no file part.
            if (file != null)
            {
                files.Add(new WebApi.WebApiService.PostFileParameter { Name = "file", FileName = fileName, FileBytes = file, ContentType = "application/octet-stream" });
            }

            var additionalParameters = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("recoveryIdentifier", Guid.NewGuid().ToString())
                };

            var result = await webApiService.PostFiles<ServiceResponse>($"{_appProperties.BaseApiLink}Recovery/upload", files, additionalParameters);
            return result;
        }
    }
}
