/*
 * Stores and lists the link rows that attach template checkpoints to template structures, each
 * with an Index. Insert, Update and Delete write straight through to the database, and Delete
 * removes the row physically while listing skips rows flagged IsDeleted. The three-argument Insert
 * builds a link from two already stored entities and hands it to the single-argument Insert.
 */
using Milanor.Building.App.Model.Table.Template;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Milanor.Building.App.DAL.Template
{
    class TemplateCheckPointStructureService : BaseService, ITemplateCheckPointStructureService
    {
        public TemplateCheckPointStructureService(IBuildingDatabase database, IErrorService errorService) : base(database, errorService)
        {
        }

        public void Insert(CheckPointStructure templateheckPointStructure)
        {
            Database.Insert(templateheckPointStructure);
        }

        public void Update(CheckPointStructure templateheckPointStructure)
        {
            Database.Update<CheckPointStructure>(templateheckPointStructure);
        }

        public void Delete(int templateheckPointStructureId)
        {
            Database.Delete<CheckPointStructure>(templateheckPointStructureId);
        }

        /// <summary>
        /// Lists the checkpoint links of a structure, excluding soft-deleted links.
        /// </summary>
        public List<CheckPointStructure> ListByTemplateStructure(int templateStructureId)
        {
            // No ordering is applied, so the stored Index does not decide the order of the
            // returned list.
            return Database.Table<CheckPointStructure>().Where(t => t.TemplateStructureId == templateStructureId
                                                                    && t.IsDeleted == false).ToList();
        }

        /// <summary>
        /// Both entities must already be stored; a null Id throws InvalidOperationException on
        /// .Value.
        /// </summary>
        public void Insert(Structure templateStructure, CheckPoint templateCheckPoint, int index)
        {
            // Index is stored as given, with no check against the existing links of the structure.
            var relation = new CheckPointStructure()
            {
                 Index = index,
                TemplateStructureId = templateStructure.Id.Value,
                TemplateCheckPointId = templateCheckPoint.Id.Value
            };

            Insert(relation);
        }
    }
}
