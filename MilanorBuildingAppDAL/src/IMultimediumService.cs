/*
 * Declares storing and finding media: inserting with picture data, alone or linked by relation id
 * to an entity of type T, updating with or without annotations, deleting, listing by owner,
 * resolving local paths and server URLs, and picking items to upload or download.
 */
using Milanor.Building.App.DAL.DbResult;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Model;
using Milanor.Common.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface IMultimediumService
    {
        Task LinkToStructure(int structureId, Multimedium multimedium);
        /// <summary>
        /// The path depends on the media type and on whether the annotated version or a video
        /// snapshot is wanted.
        /// </summary>
        string GetFilePath(int multimediumId, MultimediumType multimediumType, bool withAnnotations = false, bool videoSnapshot = false);

        /// <summary>
        /// T names the entity type that relationId refers to, so one method serves every owner
        /// type; DeleteAllFor uses the same pairing.
        /// </summary>
        Task InsertFor<T>(Multimedium multimedium, PictureData pictureData, int relationId) where T : AClientServerEntity;
        Task Insert(Multimedium multimedium, PictureData pictureData);
        void UpdateWithAnnotations(Multimedium multimedium, PictureData pictureData);
        void Update(Multimedium multimedium);
        void Update(Multimedium multimedium, PictureData pictureData);
        
        List<Multimedium> ListByStructure(int structureId);
        List<Multimedium> ListByIssue(int issueId);
        List<Multimedium> ListByStructureContact(int structureContactId);
        List<Multimedium> ListByInspectionCheckPoint(int inspectionCheckPointId);
        List<Multimedium> ListByMeterReading(int meterReadingId);
        List<Multimedium> ListByContact(int contactId);

        void Delete(int multimediumId);
        void DeleteAllFor<T>(int relationId) where T : AClientServerEntity;
        /// <summary>
        /// Deleted media are returned only when allowDeleted is set.
        /// </summary>
        Multimedium Get(int multimediumId, bool allowDeleted = false);
        string GetUrlOnServer(IMultimedium multimedium);
        void DeleteAnnotations(int multimediumId);
        List<Multimedium> ListToUpload();
        List<Multimedium> GetMultimediaToDownload();
       
        /// <summary>
        /// Returns rows that carry the structure id next to each medium for one root structure.
        /// </summary>
        List<DbResult.StructureMultimedium> FullListByRootStructure(int rootStructureId);
    }
}
