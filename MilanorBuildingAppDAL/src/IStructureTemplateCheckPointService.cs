/*
 * Declares managing template checkpoints attached to a structure: adding, updating, deleting,
 * reading by id, and listing them as they are or as edit items for one inspection type.
 */
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface IStructureTemplateCheckPointService
    {
        void Delete(int checkPointInspectionTypeId);
        Task Add(StructureTemplateCheckPoint structureTemplateCheckPoint);
        void Update(StructureTemplateCheckPoint structureTemplateCheckPoint);
        List<StructureTemplateCheckPoint> ListForStructure(int structureId);
        /// <summary>
        /// Edit items are built for a single inspection type at a time.
        /// </summary>
        List<EditStructureCheckpointItem> StructureCheckPointList(int structureId, InspectionType inspectionType);
        StructureTemplateCheckPoint Get(int id);
    }
}
