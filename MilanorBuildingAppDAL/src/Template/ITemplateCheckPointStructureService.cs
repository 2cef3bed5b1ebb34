/*
 * Contract for template checkpoint-structure records: insert, update, delete by id, and list by
 * template structure id.
 */
using Milanor.Building.App.Model.Table.Template;
using System.Collections.Generic;

namespace Milanor.Building.App.DAL.Template
{
    public interface ITemplateCheckPointStructureService
    {
        void Insert(CheckPointStructure templateheckPointStructure);
        void Update(CheckPointStructure templateheckPointStructure);
        void Delete(int templateheckPointStructureId);
        List<CheckPointStructure> ListByTemplateStructure(int templateStructureId);
        /// <summary>
        /// Overload that builds the record from a structure, a checkpoint and an index.
        /// </summary>
        void Insert(Structure templateStructure, CheckPoint templateCheckPoint, int index);
    }
}
