/*
 * Downloads the files of multimedia records that lack a local copy, and records on each record
 * which files now exist on this device. For each record from GetMultimediaToDownload it handles up
 * to three files in turn: the original, the annotated edit and the video snapshot, each only when
 * its flag and type conditions hold and it has a store reference. A file already on disk only sets
 * its flag. A missing file is fetched through one shared WebApiService and written by
 * SaveFileOnSystem, which sets the flag and saves the record. A failed single download is handled
 * without being thrown so the loop moves on, while other failures end the sync with a wrapped
 * exception.
 */
using Milanor.Building.App.DAL.WebApi;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Service;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    internal class MultimediaDownloadSync : BaseService, IMultimediaDownloadSync
    {
        /// <summary>
        /// Supplies app info for the web client and BaseApiLink, which must end with a separator
        /// since download paths are appended to it directly.
        /// </summary>
        private readonly IAppProperties _appProperties;
        private readonly IMultimediumService _multimediumService;
        /// <summary>
        /// Provides the HTTP client handler that the shared web client uses for every download of a
        /// sync.
        /// </summary>
        private readonly INetworkClientService _networkClientService;

        public MultimediaDownloadSync(IMultimediumService multimediumService, INetworkClientService networkClientService, IAppProperties appProperties, IBuildingDatabase database, IErrorService errorService) : base(database, errorService)
        {
            _appProperties = appProperties;
            _multimediumService = multimediumService;
            _networkClientService = networkClientService;
        }

        public async Task Sync(IProgress<SyncProgress> progress = null)
        {
            var totalCount = 0;
            var downloadedMultimedia = 0;
            // Sent before the list is loaded, so the start message appears even when nothing is to
            // be downloaded.
            progress?.Report(new SyncProgress() { Step = 5, Message = Localization.AppSync_MultimediaDownloadStart, SyncStatus = SyncStatus.InProgress });
            // The handler serves every download of this sync and is disposed in the finally below,
            // so the clients of the single downloads leave it open.
            var webApiService = new WebApiService(_appProperties.GetAppInfo(), Database.CurrentLogin, _networkClientService.GetHttpClientHandler(), false);

            try
            {
                var downloadMultimediumList = _multimediumService.GetMultimediaToDownload();
                // Kept for the progress messages; it counts records, not files.
                totalCount = downloadMultimediumList.Count;

                foreach (var multimedium in downloadMultimediumList)
                {
                    // check if there is a original image file to be retrieved
                    if (!multimedium.HasFile && multimedium.FileStoreReference != null)
                    {
                        var multimediumFilePath = _multimediumService.GetFilePath(multimedium.Id.Value, multimedium.Type);

                        // check if file already exists on file system
                        if (!File.Exists(multimediumFilePath))
                        {
                            try
                            {
                                // The original's URL comes from the multimedium service, while the
                                // edited and snapshot URLs below are built from BaseApiLink and
                                // the store reference.
                                var url = _multimediumService.GetUrlOnServer(multimedium);
                                var multimediumBytes = await webApiService.GetFile(url);
                                SaveFileOnSystem(multimedium, multimediumBytes);
                            }
                            catch (Exception ex)
                            {
                                // The returned exception is not thrown: HasFile stays false and
                                // the next file or record is tried.
                                HandleException(ex, $"Can't download multimedium with filestoreReference:'{multimedium.FileStoreReference}'");
                            }
                        }
                        else
                        {
                            // Update the flag
                            multimedium.HasFile = true;
                            // Saving the flag means the check above skips this original on any
                            // later sync that loads the record again.
                            Database.Update(multimedium, true);
                        }
                    }

                    // check if there is an edited image file to be retrieved
                    if (multimedium.WithAnnotation && !multimedium.HasEditedFile && multimedium.EditedFileStoreReference != null)
                    {
                        // Only annotated records have an edited file; its path differs from the
                        // original's through withAnnotations.
                        var editedMultimediumFilePath = _multimediumService.GetFilePath(multimedium.Id.Value, multimedium.Type, withAnnotations: true);

                        if (!File.Exists(editedMultimediumFilePath))
                        {
                            try
                            {
                                var url = _appProperties.BaseApiLink + "multimedia/download/" + multimedium.EditedFileStoreReference;
                                byte[] editedMultimediumBytes = await webApiService.GetFile(url);
                                SaveFileOnSystem(multimedium, editedMultimediumBytes, annotatedFile: true);
                            }
                            catch (Exception ex)
                            {
                                HandleException(ex, $"Can't download editedmultimediumfile with filestoreReference:'{multimedium.EditedFileStoreReference}'");
                            }
                        }
                        else
                        {
                            // Update the flag
                            multimedium.HasEditedFile = true;
                            Database.Update(multimedium, true);
                        }
                    }

                    // check if there is an video snapshot file to be retrieved
                    if (multimedium.Type == MultimediumType.Video && !multimedium.HasEditedFile && multimedium.VideoSnapshotFileStoreReference != null)
                    {
                        // This step is gated on HasEditedFile, the same flag the edited-file step
                        // and SaveFileOnSystem set for annotated files, so once either kind of
                        // file is recorded this step is skipped.
                        var videoSnapshotFilePath = _multimediumService.GetFilePath(multimedium.Id.Value, multimedium.Type, videoSnapshot: true);

                        if (!File.Exists(videoSnapshotFilePath))
                        {
                            try
                            {
                                var url = _appProperties.BaseApiLink + "multimedia/download/" + multimedium.VideoSnapshotFileStoreReference;
                                byte[] videoSnapshotBytes = await webApiService.GetFile(url);
                                SaveFileOnSystem(multimedium, videoSnapshotBytes, videoSnapshot: true);
                            }
                            catch (Exception ex)
                            {
                                HandleException(ex, $"Can't download video snapshot with filestoreReference:'{multimedium.VideoSnapshotFileStoreReference}'");
                            }
                        }
                        else
                        {
                            // Update the flag
                            multimedium.HasEditedFile = true;
                            Database.Update(multimedium, true);
                        }
                    }

                    // Counted for every record, whether or not a file was downloaded or a download
                    // failed; after the second of three records the message gets 2 and 3.
                    downloadedMultimedia++;
                    if (totalCount > 0) progress?.Report(new SyncProgress() { Step = 5, Message = string.Format(Localization.AppSync_MultimediaDownload, downloadedMultimedia, totalCount), SyncStatus = SyncStatus.InProgress });
                }
            }
            catch (Exception e)
            {
                // Reached by failures outside the single downloads, such as loading the list or
                // saving a flag for a file already on disk, and ends the whole sync.
                throw HandleException(e, "Error while downloading multimedia.");
            }
            finally
            {
                webApiService.HttpClientHandler?.Dispose();
            }
        }

        private void SaveFileOnSystem(Multimedium multimedium, byte[] multimediumBytes, bool annotatedFile = false, bool videoSnapshot = false)
        {
            // Both flags are passed on to select the path for the kind of file being saved.
            var multimediumFilePath = _multimediumService.GetFilePath(multimedium.Id.Value, multimedium.Type, annotatedFile, videoSnapshot);

            // With null bytes nothing is written and no flag changes, so the file counts as
            // missing again on the next check.
            if (multimediumBytes != null)
            {
                // save to disk
                File.WriteAllBytes(multimediumFilePath, multimediumBytes);

                // update flag indicating availability
                if (annotatedFile | videoSnapshot)
                {
                    // An annotated file and a video snapshot share this flag.
                    multimedium.HasEditedFile = true;
                }
                else
                {
                    multimedium.HasFile = true;
                }
                // Saved straight away, so a failure later in the sync does not lose the flag of a
                // file already written to disk.
                Database.Update(multimedium, true);
            }
        }
    }
}
