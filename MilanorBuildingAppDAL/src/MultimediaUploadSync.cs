/*
 * Uploads local multimedia files to the backend and clears the modified state of each record the
 * server accepts and has not marked deleted. For each record from ListToUpload it reads the
 * original when there is a local file but no FileStoreId, and the annotated file when there is one
 * but no EditedFileStoreReference. It then posts both, with the record id, through
 * UploadMultimedium. On success the server's copy of the record is written locally with the local
 * file flags kept; a failure of one record is handled without being thrown so the others are still
 * tried. Progress is reported as step 4, once at the start and after each record.
 */
using Milanor.Building.App.DAL.WebApi;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Service;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    internal class MultimediaUploadSync : BaseService, IMultimediaUploadSync
    {
        /// <summary>
        /// Supplies app info for the web client and BaseApiLink for the upload URL.
        /// </summary>
        private readonly IAppProperties _appProperties;
        private readonly IMultimediumService _multimediumService;
        private readonly INetworkClientService _networkClientService;

        public MultimediaUploadSync(IMultimediumService multimediumService, INetworkClientService networkClientService, IAppProperties appProperties, IBuildingDatabase database, IErrorService errorService) : base(database, errorService)
        {
            _appProperties = appProperties;
            _multimediumService = multimediumService;
            _networkClientService = networkClientService;
        }

        public async Task Sync(IProgress<SyncProgress> progress = null)
        {
            try
            {
                var uploadMultimediaList = _multimediumService.ListToUpload();

                // report progress multimedia
                var totalCount = uploadMultimediaList.Count;
                var uploadedMultimedia = 0;
                // The opening report with 0 done is skipped when there is nothing to upload.
                if (totalCount > 0) progress?.Report(new SyncProgress() { Step = 4, Message = string.Format(Localization.AppSync_MultimediaUpload, uploadedMultimedia, totalCount), SyncStatus = SyncStatus.InProgress });

                foreach (var multimedium in uploadMultimediaList)
                {
                    byte[] multimediumFile = null;
                    byte[] editedMultimediumFile = null;

                    // A file that can't be read fails this item only, as a failed upload does.
                    try
                    {
                        // The original is sent only while the server has no store id for it.
                        if (multimedium.HasFile && multimedium.FileStoreId == null)
                        {
                            var originalFilePath = _multimediumService.GetFilePath(multimedium.Id.Value, multimedium.Type);
                            multimediumFile = File.ReadAllBytes(originalFilePath);
                        }

                        // The edited file is sent only for annotated records whose edited file has
                        // no server reference yet.
                        if (multimedium.WithAnnotation && multimedium.HasEditedFile && multimedium.EditedFileStoreReference == null)
                        {
                            var editedFilePath = _multimediumService.GetFilePath(multimedium.Id.Value, multimedium.Type, withAnnotations: true);
                            editedMultimediumFile = File.ReadAllBytes(editedFilePath);
                        }

                        // call backend to update the multimedium
                        var response = await UploadMultimedium(multimedium.Id.Value, multimediumFile, editedMultimediumFile);

                        // Any code other than Success becomes an exception thrown into the catch
                        // below, so it is handled the same way as a transport failure.
                        if (response.Code == ErrorType.Success)
                        {
                            // nevertheless deleted flag
                            if (!response.Multimedium.IsDeleted)
                            {
                                // The file flags describe files on this device, so they are copied
                                // from the local record rather than taken from the response.
                                response.Multimedium.HasFile = multimedium.HasFile;
                                response.Multimedium.HasEditedFile = multimedium.HasEditedFile;

                                response.Multimedium.IsModified = false;
                                Database.Update(response.Multimedium, true); // never call the mark sync since we need the IsModified to false
                            }
                        }
                        else
                        {
                            throw new MilanorBuildingException($"Upload failed, response: '{response.Code}: {response.Message}'",
                                errorType: ErrorType.SyncMultimedium);
                        }
                    }
                    catch (Exception e)
                    {
                        // The returned exception is not thrown, so the local record is left
                        // unchanged and the loop goes on to the next one.
                        HandleException(e, $"Failed to upload multimedium with id '{multimedium.Id}', file size: '{multimediumFile?.Length}'");
                    }

                    // report progress multimedia
                    uploadedMultimedia++;
                    // Reported for failed records too, so the count reaches totalCount; for 3
                    // records the messages carry 0, 1, 2 and 3 of 3.
                    progress?.Report(new SyncProgress() { Step = 4, Message = string.Format(Localization.AppSync_MultimediaUpload, uploadedMultimedia, totalCount), SyncStatus = SyncStatus.InProgress });

                    // clear mem
                    multimediumFile = null;
                    editedMultimediumFile = null;
                }
            }
            catch (Exception e)
            {
                // Only failures outside the per-record handling, such as loading the list, reach
                // here, and they end the sync.
                throw HandleException(e, "Error while uploading multimedia.");
            }
        }

        private async Task<UploadMultimediumServiceResponse<Multimedium>> UploadMultimedium(int multimediumId, byte[] multimediumFile, byte[] editedMultimediumFile)
        {
            // A new web client and handler are obtained for each upload, created with true where
            // the download sync passes false.
            var webApiService = new WebApiService(_appProperties.GetAppInfo(), Database.CurrentLogin, _networkClientService.GetHttpClientHandler(), true);

            var files = new List<WebApiService.PostFileParameter>();
            if (multimediumFile != null)
            {
                // Content types are fixed: the original goes as image/jpeg and the edited file as
                // image/png, whatever the record type.
                files.Add(new WebApiService.PostFileParameter { Name = "multimediumFile", FileBytes = multimediumFile, ContentType = "image/jpeg" });
            }
            if (editedMultimediumFile != null)
            {
                files.Add(new WebApiService.PostFileParameter { Name = "editedMultimediumFile", FileBytes = editedMultimediumFile, ContentType = "image/png" });
            }

            // The id is always sent as a form field; with both files null the post carries only
            // this.
            var additionalParameters = new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("multimediumId", multimediumId.ToString()) };
            // BaseApiLink must end with a separator, as the path is appended to it directly.
            return await webApiService.PostFiles<UploadMultimediumServiceResponse<Multimedium>>($"{_appProperties.BaseApiLink}multimedia/upload", files, additionalParameters);
        }
    }
}
