/*
 * Contract for template structures: insert, update, delete by id, fetch a StructureTemplateDetail
 * by id, and list structures by type.
 */
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common.Enums;
using System.Collections.Generic;

namespace Milanor.Building.App.DAL.Template
{
    public interface ITemplateStructureService
    {
        void Insert(Structure templateStructure);
        void Update(Structure templateStructure);
        void Delete(int templateStructureId);
        /// <summary>
        /// The params array lets callers pass any number of structure types.
        /// </summary>
        List<Structure> ListByType(params StructureType[] structureType);
        StructureTemplateDetail Get(int templateStructureId);
    }
}
