/*
 * Keeps multimedia records (images, videos and PDFs) in the local database, with their files in a
 * local multimedia folder. It also keeps the link rows that attach each record to a structure,
 * issue, structure contact, inspection checkpoint, meter reading or contact. Insert stores the
 * record first so that InsertAsync fills in the Id, and then writes the file to a path that
 * GetFilePath derives from that Id; InsertFor adds the link row after that. Listing and getting
 * methods read through the link table named after the entity type and fill in local paths with
 * SetFilePaths. ListToUpload and GetMultimediaToDownload pick the records to sync with a file
 * store, and downloads are filtered by the current login's permissions per root structure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Rules.Business;
using Milanor.Common.Enums;

namespace Milanor.Building.App.DAL
{
    internal class MultimediumService : BaseService, IMultimediumService
    {
        /// <summary>
        /// Selects the multimedium ids of live links to live contacts. The download step adds them
        /// with no permission check.
        /// </summary>
        private const string ContactMultimediumIdsQuery = @"
            SELECT ContactMultimedium.MultimediumId AS 'MultimediumId' 
            FROM ContactMultimedium
			JOIN Contact ON ContactMultimedium.ContactId = Contact.Id
			WHERE Contact.IsDeleted = 0 AND ContactMultimedium.IsDeleted = 0";

        /// <summary>
        /// Selects checkpoint multimedia together with the root structure of the inspection. Only
        /// inspections whose FlowStatus is 'InProgress' are included.
        /// </summary>
        private const string InspectionCheckPointsSummaryQuery = @"
            SELECT InspectionCheckPointMultimedium.MultimediumId AS 'MultimediumId', Inspection.RootStructureId AS 'StructureId'
            FROM InspectionCheckPointMultimedium
                JOIN InspectionCheckPoint ON InspectionCheckPointMultimedium.InspectionCheckPointId = InspectionCheckPoint.Id
                JOIN Inspection ON InspectionCheckPoint.InspectionId = Inspection.Id
            WHERE Inspection.FlowStatus  = 'InProgress'
            ";

        /// <summary>
        /// Declared static readonly rather than const because it interpolates the enum name of
        /// IssueStatus.Resolved into the SQL text when the type is set up. Each row maps the
        /// multimedium to the issue's BuildingStructureId.
        /// </summary>
        private static readonly string UnresolvedIssuesSummaryQuery = $@"
            SELECT IssueMultimedium.MultimediumId AS 'MultimediumId', Issue.BuildingStructureId AS 'StructureId'
                FROM IssueMultimedium
                JOIN Issue ON IssueMultimedium.IssueId = Issue.Id
            WHERE Issue.Status != '{IssueStatus.Resolved}'
            ";

        /// <summary>
        /// Takes every structure link with no filter. GetStructureMultimediumId later splits the
        /// rows by StructureType and filters them in memory.
        /// </summary>
        private const string StructureMultimediaSummaryQuery = @"
            SELECT StructureMultimedium.MultimediumId AS 'MultimediumId'
                ,Structure.BuildingStructureId AS 'BuildingStructureId'
                ,Structure.Id AS 'StructureId'
                ,Structure.Type AS 'StructureType'
            FROM StructureMultimedium
                JOIN Structure ON StructureMultimedium.StructureId = Structure.Id
            ";

        /// <summary>
        /// Same shape as the checkpoint query: meter-reading multimedia from in-progress
        /// inspections, keyed by the inspection's root structure.
        /// </summary>
        const string MeterReadingMultimediumSummaryQuery = @"
            SELECT MeterReadingMultimedium.MultimediumId AS 'MultimediumId', Inspection.RootStructureId AS 'StructureId'
            FROM MeterReadingMultimedium
                JOIN MeterReading ON MeterReadingMultimedium.MeterReadingId = MeterReading.Id
                JOIN Inspection ON MeterReading.InspectionId = Inspection.Id
            WHERE Inspection.FlowStatus  = 'InProgress'
            ";

        /// <summary>
        /// Lists the entity types whose link table is named "{TypeName}Multimedium" and has a
        /// "{TypeName}Id" column. ListBy builds its SQL from these names, and Delete updates each
        /// of these tables. A type added here therefore needs a table that matches that pattern.
        /// </summary>
        private static readonly List<Type> _typeList = new List<Type>
        {
            typeof(Structure),
            typeof(Issue),
            typeof(StructureContact),
            typeof(InspectionCheckPoint),
            typeof(MeterReading),
            typeof(Contact)
        };

        /// <summary>
        /// Used only to read the current login's permissions when choosing multimedia to download.
        /// </summary>
        private readonly IPermissionsService _permissionsService;
        /// <summary>
        /// Supplies the local multimedia folder and the file store URL.
        /// </summary>
        private readonly IAppProperties _appProperties;

        /// <summary>
        /// Adds only the link row, so the multimedium must already be stored. With no Id, Id.Value
        /// throws InvalidOperationException.
        /// </summary>
        public async Task LinkToStructure(int structureId, Multimedium multimedium)
        {
            await Database.InsertAsync(new StructureMultimedium() { StructureId = structureId, MultimediumId = multimedium.Id.Value });
        }

        public MultimediumService(IPermissionsService permissionsService, IBuildingDatabase database, IErrorService errorService, IAppProperties appProperties) : base(database, errorService)
        {
            _permissionsService = permissionsService;
            _appProperties = appProperties;
        }

        /// <summary>
        /// Builds the path purely from id and type inside the multimedia folder. For id 42: Pdf
        /// gives "42.pdf"; Video gives "42.mp4", or "42_videoSnapshot.jpg" when videoSnapshot is
        /// set; any other type gives "42_edit.png" with withAnnotations, or else "42.jpg".
        /// withAnnotations has no effect for Pdf and Video, and videoSnapshot matters only for
        /// Video.
        /// </summary>
        public string GetFilePath(int multimediumId, MultimediumType multimediumType, bool withAnnotations = false, bool videoSnapshot = false)
        {
            try
            {
                if (multimediumType == MultimediumType.Pdf)
                {
                    return Path.Combine(_appProperties.GetMultimediaFolder(), $"{multimediumId}.pdf");
                }
                else if (multimediumType == MultimediumType.Video)
                {
                    if (videoSnapshot) return Path.Combine(_appProperties.GetMultimediaFolder(), $"{multimediumId}_videoSnapshot.jpg");
                    return Path.Combine(_appProperties.GetMultimediaFolder(), $"{multimediumId}.mp4");
                }

                if (withAnnotations)
                {
                    return Path.Combine(_appProperties.GetMultimediaFolder(), $"{multimediumId}_edit.png");
                }

                return Path.Combine(_appProperties.GetMultimediaFolder(), $"{multimediumId}.jpg");
            }
            catch (Exception ex)
            {
                // HandleException returns the exception to throw, built from the failure and this
                // context message.
                throw HandleException(ex, $"Error while getting filepath for multimedium with Id '{multimediumId}' and withAnnotations:'{withAnnotations}' and multimediumType:'{multimediumType}'.");
            }
        }

        /// <summary>
        /// Stores the record and its file through Insert, then writes the link row for T with
        /// relationId. If T matches no branch, the exception is thrown after Insert has finished,
        /// so the record and the file remain.
        /// </summary>
        public async Task InsertFor<T>(Multimedium multimedium, PictureData pictureData, int relationId) where T : AClientServerEntity
        {
            try
            {
                await Insert(multimedium, pictureData);

                if (typeof(T) == typeof(Structure))
                {

                    await Database.InsertAsync(new StructureMultimedium { StructureId = relationId, MultimediumId = multimedium.Id.Value });
                }
                else if (typeof(T) == typeof(Issue))
                {
                    await Database.InsertAsync(new IssueMultimedium { IssueId = relationId, MultimediumId = multimedium.Id.Value });
                }
                else if (typeof(T) == typeof(StructureContact))
                {
                    await Database.InsertAsync(new StructureContactMultimedium { StructureContactId = relationId, MultimediumId = multimedium.Id.Value });
                }
                // Inspection checkpoints multimedia
                else if (typeof(T) == typeof(InspectionCheckPoint))
                {
                    await Database.InsertAsync(new InspectionCheckPointMultimedium { InspectionCheckPointId = relationId, MultimediumId = multimedium.Id.Value });
                }
                // MeterReadings multimedia
                else if (typeof(T) == typeof(MeterReading))
                {
                    await Database.InsertAsync(new MeterReadingMultimedium { MeterReadingId = relationId, MultimediumId = multimedium.Id.Value });
                }
                // Contacts multimedia
                else if (typeof(T) == typeof(Contact))
                {
                    await Database.InsertAsync(new ContactMultimedium { ContactId = relationId, MultimediumId = multimedium.Id.Value });
                }

                else
                {
                    throw new MilanorBuildingException($"{nameof(InsertFor)}<type> invoked with invalid type, only {nameof(Structure)},{nameof(Issue)},{nameof(StructureContact)},{nameof(InspectionCheckPoint)} allowed, and not {typeof(T).Name}");
                }

                SetFilePaths(multimedium);
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Error inserting multimedium for {typeof(T).Name} with Id:'{relationId}'");
            }
        }

        /// <summary>
        /// Requires a new record with no Id. InsertAsync has to run before the file is written,
        /// because the file path is derived from the Id it fills in. The file goes to the plain
        /// (non-annotated) path for the type.
        /// </summary>
        public async Task Insert(Multimedium multimedium, PictureData pictureData)
        {
            try
            {
                if (multimedium.Id.HasValue)
                    throw new MilanorBuildingException($"Can't insert a multimedium that already has an Id: '{multimedium.Id}'", errorType: ErrorType.AssertionFailed);

                // Set before the insert so that the stored row already shows that a local file
                // exists, and ListToUpload can then find it while FileStoreId is still null.
                multimedium.HasFile = true;

                // With ConfigureAwait(false), the rest of the method can continue on a thread-pool
                // thread.
                await Database.InsertAsync(multimedium).ConfigureAwait(false);

                // Runs the blocking file write on a pool thread so it can be awaited. If the write
                // fails, the database row stays with HasFile set.
                await Task.Run(() =>
                {
                    File.WriteAllBytes(GetFilePath(multimedium.Id.Value, multimedium.Type), pictureData.Data);
                });

                SetFilePaths(multimedium);
            }
            catch (Exception e)
            {
                throw HandleException(e, "Error while inserting multimedia with data.");
            }
        }

        /// <summary>
        /// Only images can carry annotations. The edited file-store Id and reference are cleared,
        /// and HasEditedFile and WithAnnotation are set. That combination is exactly what
        /// ListToUpload checks when it selects an annotated version to upload again.
        /// </summary>
        public void UpdateWithAnnotations(Multimedium multimedium, PictureData pictureData)
        {
            try
            {
                if (multimedium.Type != MultimediumType.Image)
                    throw new MilanorBuildingException($"A multimedium with type:'{multimedium.Type}' can't have annoations");

                multimedium.EditedFileStoreId = null;
                multimedium.EditedFileStoreReference = null;
                multimedium.WithAnnotation = true;
                multimedium.HasEditedFile = true;

                // Id must already be set; Value throws if it is not.
                var id = multimedium.Id!.Value;
                // The annotated image goes to "<id>_edit.png". It is written before the row is
                // updated, so if the update fails the file is already on disk.
                File.WriteAllBytes(GetFilePath(id, multimedium.Type, true), pictureData.Data);

                Update(multimedium);
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Error updating multimedium with annotations with Id '{multimedium?.Id}'.");
            }
        }

        /// <summary>
        /// Persists only the row. No file is touched and the local paths are not recalculated.
        /// </summary>
        public void Update(Multimedium multimedium)
        {
            try
            {
                Database.Update(multimedium);
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Error updating multimedium with Id '{multimedium?.Id}'.");
            }
        }

        /// <summary>
        /// Eigen onderhoud, for offline update of multimedia on replace
        /// </summary>
        /// <param name="multimedium"></param>
        /// <param name="pictureData"></param>
        public void Update(Multimedium multimedium, PictureData pictureData)
        {
            // Updates the row first, so if the update throws, the existing file is left alone. The
            // new data overwrites the plain file for the type, never the annotated one.
            try
            {
                Database.Update(multimedium);

                var id = multimedium.Id!.Value;
                File.WriteAllBytes(GetFilePath(id, multimedium.Type), pictureData.Data);
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Error updating multimedium with Id '{multimedium?.Id}'.");
            }
        }

        /// <summary>
        /// This method and the five after it each pass their id to ListBy with the matching entity
        /// type.
        /// </summary>
        public List<Multimedium> ListByStructure(int structureId)
        {
            return ListBy<Structure>(structureId);
        }

        public List<Multimedium> ListByIssue(int issueId)
        {
            return ListBy<Issue>(issueId);
        }

        public List<Multimedium> ListByStructureContact(int structureContactId)
        {
            return ListBy<StructureContact>(structureContactId);
        }

        public List<Multimedium> ListByInspectionCheckPoint(int inspectionCheckPointId)
        {
            return ListBy<InspectionCheckPoint>(inspectionCheckPointId);
        }

        public List<Multimedium> ListByMeterReading(int meterReadingId)
        {
            return ListBy<MeterReading>(meterReadingId);
        }

        public List<Multimedium> ListByContact(int contactId)
        {
            return ListBy<Contact>(contactId);
        }

        /// <summary>
        /// Loads the record first because its Type is needed to build the file paths, and throws if
        /// the id is unknown. Next, link rows in all six link tables are marked deleted and
        /// modified, stamped with the UTC time and the current login. Finally, the plain and
        /// annotated files are removed if they exist.
        /// </summary>
        public void Delete(int multimediumId)
        {
            try
            {
                var multimedium = Database.Get<Multimedium>(multimediumId);

                if (multimedium == null)
                    throw new MilanorBuildingException($"Unable to delete multimedium, multimedium with id:'{multimediumId}'not found");

                Database.Delete<Multimedium>(multimediumId);

                foreach (var type in _typeList)
                {
                    // Runs once per type, even when no link rows match. The table name comes from
                    // _typeList, and the values are bound as "?" parameters.
                    Database.Execute($"Update {type.Name}Multimedium set IsDeleted = 1,IsModified=1,ClientModifiedOn=?,ModifiedBy=? where MultimediumId = ?", DateTime.UtcNow, Database.CurrentLoginId, multimediumId);
                }

                if (File.Exists(GetFilePath(multimediumId, multimedium.Type)))
                {
                    File.Delete(GetFilePath(multimediumId, multimedium.Type));
                }

                if (File.Exists(GetFilePath(multimediumId, multimedium.Type)))
                {
                    File.Delete(GetFilePath(multimediumId, multimedium.Type));
                }

                // With withAnnotations set, an image's path is "<id>_edit.png". For Pdf and Video
                // this is the same path as above.
                if (File.Exists(GetFilePath(multimediumId, multimedium.Type, true)))
                {
                    File.Delete(GetFilePath(multimediumId, multimedium.Type, true));
                }

                if (File.Exists(GetFilePath(multimediumId, multimedium.Type, true)))
                {
                    File.Delete(GetFilePath(multimediumId, multimedium.Type, true));
                }
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Failed deleting multimedium with id:'{multimediumId}'");
            }
        }

        /// <summary>
        /// Collects the multimedium ids linked to relationId for T into a list, then deletes each
        /// one through Delete. The list is built completely before any Delete runs, and Delete
        /// writes to these same link tables. If one Delete fails, the ones before it stay deleted,
        /// and the error is wrapped again here.
        /// </summary>
        public void DeleteAllFor<T>(int relationId) where T : AClientServerEntity
        {
            try
            {
                List<int> multimediaIds = null;

                if (typeof(T) == typeof(Structure))
                {
                    multimediaIds = Database.Table<StructureMultimedium>().Where(m => m.StructureId == relationId && !m.IsDeleted).Select(m => m.MultimediumId).ToList();
                }
                else if (typeof(T) == typeof(Issue))
                {
                    multimediaIds = Database.Table<IssueMultimedium>().Where(m => m.IssueId == relationId && !m.IsDeleted).Select(m => m.MultimediumId).ToList();
                }
                else if (typeof(T) == typeof(StructureContact))
                {
                    multimediaIds = Database.Table<StructureContactMultimedium>().Where(m => m.StructureContactId == relationId).Select(m => m.MultimediumId).ToList();
                }
                // Inspection checkpoints multimedia
                else if (typeof(T) == typeof(InspectionCheckPoint))
                {
                    multimediaIds = Database.Table<InspectionCheckPointMultimedium>().Where(m => m.InspectionCheckPointId == relationId).Select(m => m.MultimediumId).ToList();
                }
                // MeterReadings multimedia
                else if (typeof(T) == typeof(MeterReading))
                {
                    multimediaIds = Database.Table<MeterReadingMultimedium>().Where(m => m.MeterReadingId == relationId).Select(m => m.MultimediumId).ToList();
                }
                // Contacts multimedia
                else if (typeof(T) == typeof(Contact))
                {
                    multimediaIds = Database.Table<ContactMultimedium>().Where(m => m.ContactId == relationId).Select(m => m.MultimediumId).ToList();
                }
                else
                {
                    throw new MilanorBuildingException($"{nameof(DeleteAllFor)}<type> invoked with invalid type, only {nameof(Structure)},{nameof(Issue)},{nameof(StructureContact)},{nameof(InspectionCheckPoint)} allowed, {nameof(Contact)}, {nameof(Action)} and not {typeof(T).Name}");
                }

                foreach (var multimediumId in multimediaIds)
                {
                    Delete(multimediumId);
                }
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Error deleting all multimedia for {typeof(T).Name} with Id:'{relationId}'");
            }
        }

        /// <summary>
        /// allowDeleted is passed to Database.Get. SetFilePaths reads Id.Value, so if no record is
        /// returned the call fails and the wrapped exception is thrown instead of a null result.
        /// </summary>
        public Multimedium Get(int multimediumId, bool allowDeleted = false)
        {
            try
            {
                var multimedium = Database.Get<Multimedium>(multimediumId, allowDeleted);
                SetFilePaths(multimedium);

                return multimedium;
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Failed retrieving multimedium with id:'{multimediumId}'");
            }
        }

        /// <summary>
        /// Returns null for a null input. Otherwise it appends the record's FileStoreReference as a
        /// query parameter: for reference "abc" the result is "&lt;FileStoreUrl&gt;?reference=abc".
        /// The edited reference is never used here.
        /// </summary>
        public string GetUrlOnServer(IMultimedium multimedium)
        {
            if (multimedium == null) return null;

            return _appProperties.GetConnections().FileStoreUrl + "?reference=" + multimedium.FileStoreReference;
        }

        /// <summary>
        /// Resets the four annotation fields, removes "&lt;id&gt;_edit.png" if it exists and saves
        /// the row. Get throws if the id is unknown, so nothing changes in that case.
        /// </summary>
        public void DeleteAnnotations(int multimediumId)
        {
            try
            {
                var multimedium = Get(multimediumId);

                multimedium.EditedFileStoreId = null;
                multimedium.EditedFileStoreReference = null;
                multimedium.WithAnnotation = false;
                multimedium.HasEditedFile = false;

                if (File.Exists(GetFilePath(multimediumId, multimedium.Type, true)))
                {
                    File.Delete(GetFilePath(multimediumId, multimedium.Type, true));
                }

                if (File.Exists(GetFilePath(multimediumId, multimedium.Type, true)))
                {
                    File.Delete(GetFilePath(multimediumId, multimedium.Type, true));
                }

                // Saves the row after the file removal, so the cleared flags are stored even
                // though the file is already gone.
                Update(multimedium);
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Error deleting annotations, multimediumId '{multimediumId}'.");
            }

        }

        /// <summary>
        /// Since &amp;&amp; binds tighter than ||, the filter reads: not deleted, on the server,
        /// and either the original is not yet in the file store (FileStoreId null, HasFile) or the
        /// annotated version is not (EditedFileStoreId null, HasEditedFile, WithAnnotation). For
        /// example, an annotated image with FileStoreId set and EditedFileStoreId null is selected
        /// for its edit.
        /// </summary>
        public List<Multimedium> ListToUpload()
        {
            try
            {
                var multimedia = Database.Table<Multimedium>().Where(m => !m.IsDeleted && m.ExistsOnServer && (m.FileStoreId == null && m.HasFile || m.EditedFileStoreId == null && m.HasEditedFile && m.WithAnnotation)).ToList();
                foreach (var multimedium in multimedia)
                {
                    SetFilePaths(multimedium);
                }
                return multimedia;
            }
            catch (Exception e)
            {
                throw HandleException(e, "Error while getting multimedia to upload.");
            }
        }

        public List<Multimedium> GetMultimediaToDownload()
        {
            try
            {
				// Selects non-PDF, non-deleted records for which the server has a file that the
				// local flags say is missing. The enum name of Pdf is interpolated into a SQL
				// string literal.
				string query = $@"
					select m.*
					from Multimedium m
					where
						m.[Type] != '{MultimediumType.Pdf}' AND
						m.IsDeleted = 0 AND
						(
							(m.HasFile = 0 AND m.FileStoreId is not null) OR
							(m.HasEditedFile = 0 AND m.EditedFileStoreId is not null) OR
							(m.HasEditedFile = 0 AND m.VideoSnapshotFileStoreId is not null)
						)
				";
				var multimedia = Database.Query<Multimedium>(query);
				// Narrows the candidates to ids allowed by the permission rules. The filter uses
				// List.Contains, so repeated ids in that list make no difference.
				var multimediumIdsToDownload = GetMultimediumIdsToDownload();
				return multimedia.Where(e => multimediumIdsToDownload.Contains(e.Id.Value)).ToList();
			}
            catch (Exception e)
            {
                throw HandleException(e, "Error while getting multimedia to download.");
            }
        }

        /// <summary>
        /// This function gets the multimedia based on the permissions and accessibility of the root structures (of the structures)
        /// </summary>
        /// <returns>The list of multimedia that are supposed to be downloaded, accessible and alloatted</returns>
        private List<int> GetMultimediumIdsToDownload()
        {
            // CurrentLoginId.Value requires a logged-in user. Ids from all five sources are
            // appended without removing duplicates, and contact multimedia are not filtered by
            // permission.
            var multimediumIds = new List<int>();
            var userPermissions = _permissionsService.GetPermissionsForLogin(Database.CurrentLoginId.Value).ToList();

            multimediumIds.AddRange(GetIssuesMultimediumIds(userPermissions));
            multimediumIds.AddRange(GetStructureMultimediumId(userPermissions));
            multimediumIds.AddRange(GetContactsMultimediumIds());
            multimediumIds.AddRange(GetCheckPointsMultimediumIds(userPermissions));
            multimediumIds.AddRange(GetMeterReadingMultimediumIds(userPermissions));

            // The multimedium of the business report settings is always added when one is set.
            var reportSettingsMultimediumId = GetReportSettingsMultimediumId();
            if (reportSettingsMultimediumId.HasValue)
                multimediumIds.Add(reportSettingsMultimediumId.Value);

            return multimediumIds;
        }

        /// <summary>
        /// T must be in _typeList because its name is spliced into the SQL as a table and column
        /// name; linkedId is bound as a parameter. For T = Issue, the query joins IssueMultimedium
        /// and filters on link.IssueId. Only live records and live links are returned, ordered by
        /// the link's Index column.
        /// </summary>
        private List<Multimedium> ListBy<T>(int linkedId) where T : AClientServerEntity
        {
            try
            {
                if (!_typeList.Contains(typeof(T)))
                {
                    throw new MilanorBuildingException($"{nameof(MultimediumService)} {nameof(ListBy)}<type> invoked with invalid type, only the types: '${string.Join(",", _typeList)}' are allowed, and not type:'{typeof(T).Name}'");
                }

                var query = $@"
					select m.*
					from Multimedium m
					join {typeof(T).Name}Multimedium link on m.Id = link.MultimediumId
					where
						m.IsDeleted = 0 and
						link.IsDeleted = 0 and
						link.{typeof(T).Name}Id = ?
					order by link.'Index'
				";

                var list = Database.Query<Multimedium>(query, linkedId);

                foreach (var multimedium in list)
                {
                    SetFilePaths(multimedium);
                }

                return list;
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Error retrieving list of multimedium for {typeof(T).Name} Id:'{linkedId}'");
            }
        }

        /// <summary>
        /// LocalFilePath follows WithAnnotation, so an annotated image points to
        /// "&lt;id&gt;_edit.png". Videos also get the snapshot path. The record must have an Id.
        /// </summary>
        private void SetFilePaths(Multimedium multimedium)
        {
            multimedium.LocalFilePath = GetFilePath(multimedium.Id.Value, multimedium.Type, multimedium.WithAnnotation);
            if (multimedium.Type == MultimediumType.Video)
            {
                multimedium.VideoSnapshotLocalFilePath = GetFilePath(multimedium.Id.Value, MultimediumType.Video, false, true);

            }
        }

        private int? GetReportSettingsMultimediumId()
        {
            // SingleOrDefault returns null when no live settings row exists and throws when there
            // is more than one.
            return Database.Table<BusinessReportSettings>().SingleOrDefault(e => !e.IsDeleted)?.MultimediumId;
        }

        /// <summary>
        /// Row shapes for Database.Query. The property names match the column aliases in the
        /// summary queries.
        /// </summary>
        class MultimediaId
        {
            public int MultimediumId { get; set; }
        }

        /// <summary>
        /// StructureId holds whichever structure the query aliases: the root structure for
        /// inspections, the building structure for issues, and the structure itself for structure
        /// links.
        /// </summary>
        class MultimediaSummary : MultimediaId
        {
            public int StructureId { get; set; }
        }

        /// <summary>
        /// Adds the building and the type, so site structures can be told apart from structures
        /// inside a building.
        /// </summary>
        class StructureMultimediaSummary : MultimediaSummary
        {
            public int? BuildingStructureId { get; set; }
            public StructureType StructureType { get; set; }
        }

        /// <summary>
        /// Considers only execute-inspection permissions. One such permission without a
        /// RootStructureId allows every row. Otherwise rows are kept when their root structure is
        /// among the permitted roots: with roots {5, 9}, only rows with StructureId 5 or 9 are
        /// kept. With no such permission at all, the result is empty.
        /// </summary>
        private IEnumerable<int> GetMeterReadingMultimediumIds(IReadOnlyCollection<UserPermission> userPermissions)
        {

            var query = Database.Query<MultimediaSummary>(MeterReadingMultimediumSummaryQuery).ToList();
            var executeInspectionPermissions = PermissionBusinessRules.GetExecuteInspectionPermissions();
            var meterReadingHavingPermissions = userPermissions.Where(e => executeInspectionPermissions.Contains(e.Permission)).ToList();

            if (meterReadingHavingPermissions.Any(e => !e.RootStructureId.HasValue))
            {
                return query.Select(e => e.MultimediumId);
            }

            var allowedBuildingsMultimediumIds = meterReadingHavingPermissions.Where(e => e.RootStructureId.HasValue).Select(e => e.RootStructureId.Value).Distinct().ToList();
            var allowedMultimediumIds = query.Where(e => allowedBuildingsMultimediumIds.Contains(e.StructureId)).Select(e => e.MultimediumId);
            return allowedMultimediumIds;
        }

        /// <summary>
        /// Makes two separate passes. Site structures are allowed by ViewStructure and matched on
        /// their own Id; all other structures are allowed by execute-inspection permissions. In
        /// each pass, a permission without a root allows every row of that group. For example, a
        /// structure whose BuildingStructureId is 3 passes when root 3 is permitted.
        /// </summary>
        private IEnumerable<int> GetStructureMultimediumId(IReadOnlyCollection<UserPermission> userPermissions)
        {
            var structureMultimediumIds = new List<int>();

            // Reads every structure link once, and both passes filter this same list in memory.
            var multimediaSummarises = Database.Query<StructureMultimediaSummary>(StructureMultimediaSummaryQuery).ToList();
            var siteStructureMultimediaSummaries = multimediaSummarises.Where(e => e.StructureType == StructureType.SiteStructure).ToList();

            var viewPermissions = userPermissions.Where(e => e.Permission == Permission.ViewStructure).ToList();

            if (viewPermissions.Any(e => !e.RootStructureId.HasValue))
            {
                structureMultimediumIds.AddRange(siteStructureMultimediaSummaries.Select(e => e.MultimediumId));
            }
            else
            {
                var allowedBuildingsMultimediumIds = viewPermissions.Where(e => e.RootStructureId.HasValue).Select(e => e.RootStructureId.Value).Distinct().ToList();
                var allowedMultimediumIds = siteStructureMultimediaSummaries.Where(e => allowedBuildingsMultimediumIds.Contains(e.StructureId)).Select(e => e.MultimediumId);
                structureMultimediumIds.AddRange(allowedMultimediumIds);
            }

            var buildingStructureMultimediaSummaries = multimediaSummarises.Where(e => e.StructureType != StructureType.SiteStructure).ToList();
            var executeInspectionPermissions = PermissionBusinessRules.GetExecuteInspectionPermissions();
            var structureHavingPermissions = userPermissions.Where(e => executeInspectionPermissions.Contains(e.Permission)).ToList();

            if (structureHavingPermissions.Any(e => !e.RootStructureId.HasValue))
            {
                structureMultimediumIds.AddRange(buildingStructureMultimediaSummaries.Select(e => e.MultimediumId));
            }
            else
            {
                var allowedBuildingsMultimediumIds = structureHavingPermissions.Where(e => e.RootStructureId.HasValue).Select(e => e.RootStructureId.Value).Distinct().ToList();
                // A structure inside a building is permitted through its building.
                var allowedMultimediumIds = buildingStructureMultimediaSummaries.Where(e => allowedBuildingsMultimediumIds.Contains(e.BuildingStructureId ?? e.StructureId)).Select(e => e.MultimediumId);
                structureMultimediumIds.AddRange(allowedMultimediumIds);
            }

            return structureMultimediumIds;
        }

        /// <summary>
        /// Accepts a wider set of permissions than the other sources: execute-inspection,
        /// ExecuteSiteStructureInspection or ViewStructure. Unresolved issues are matched on the
        /// issue's BuildingStructureId, and a permission without a root allows every unresolved
        /// issue.
        /// </summary>
        private IEnumerable<int> GetIssuesMultimediumIds(IReadOnlyCollection<UserPermission> userPermissions)
        {
            var query = Database.Query<MultimediaSummary>(UnresolvedIssuesSummaryQuery).ToList();
            var executeInspectionPermissions = PermissionBusinessRules.GetExecuteInspectionPermissions();
            var issueHavingPermissions = userPermissions.Where(e => executeInspectionPermissions.Contains(e.Permission) || e.Permission == Permission.ExecuteSiteStructureInspection || e.Permission == Permission.ViewStructure).ToList();

            if (issueHavingPermissions.Any(e => !e.RootStructureId.HasValue))
            {
                return query.Select(e => e.MultimediumId);
            }

            var allowedIssuesIds = issueHavingPermissions.Where(e => e.RootStructureId.HasValue).Select(e => e.RootStructureId.Value).Distinct().ToList();

            var result = query.Where(e => allowedIssuesIds.Contains(e.StructureId)).Select(e => e.MultimediumId);
            return result;
        }

        /// <summary>
        /// Takes all live contact links, with no permission filtering.
        /// </summary>
        private IEnumerable<int> GetContactsMultimediumIds()
        {
            return Database.Query<MultimediaId>(ContactMultimediumIdsQuery).Select(e => e.MultimediumId).ToList();
        }

        /// <summary>
        /// Uses the same rule as meter readings: an execute-inspection permission without a root
        /// allows all rows, otherwise the inspection's root structure must be among the permitted
        /// roots.
        /// </summary>
        private IEnumerable<int> GetCheckPointsMultimediumIds(IReadOnlyCollection<UserPermission> userPermissions)
        {
            var query = Database.Query<MultimediaSummary>(InspectionCheckPointsSummaryQuery).ToList();
            var executeInspectionPermissions = PermissionBusinessRules.GetExecuteInspectionPermissions();
            var checkPointsHavingPermissions = userPermissions.Where(e => executeInspectionPermissions.Contains(e.Permission)).ToList();

            if (checkPointsHavingPermissions.Any(e => !e.RootStructureId.HasValue))
            {
                return query.Select(e => e.MultimediumId);
            }

            var allowedInspectionCheckPointMultimediumIds = checkPointsHavingPermissions.Where(e => e.RootStructureId.HasValue).Select(e => e.RootStructureId.Value).Distinct().ToList();
            var result = query.Where(e => allowedInspectionCheckPointMultimediumIds.Contains(e.StructureId)).Select(e => e.MultimediumId);
            return result;
        }

        /// <summary>
        /// Returns the live structure links, with their multimedium columns, for structures whose
        /// BuildingStructureId or SiteStructureId equals rootStructureId. The same id is bound to
        /// both "?" placeholders. Each row gets its local paths set before it is returned.
        /// </summary>
        public List<DbResult.StructureMultimedium> FullListByRootStructure(int rootStructureId)
        {
            var list = Database.Query<DbResult.StructureMultimedium>(@"
					SELECT
						sm.StructureId,
						m.*
					FROM Structure s
					JOIN StructureMultimedium sm on s.Id = sm.StructureId
					JOIN Multimedium m on sm.MultimediumId = m.Id
					WHERE
						(s.BuildingStructureId = ? OR s.SiteStructureId = ?) AND
						s.IsDeleted = 0 AND
						sm.IsDeleted = 0 AND
						m.IsDeleted = 0
				", rootStructureId, rootStructureId);

            foreach (var item in list)
            {
                SetFilePaths(item);
            }

            return list;
        }
    }
}
