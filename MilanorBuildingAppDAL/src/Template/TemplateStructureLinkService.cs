/*
 * Stores and deletes the links that make one template structure the child of another. It also
 * lists all stored links under a given parent structure, with no further filtering.
 */
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.App.Model.Table.Template;

namespace Milanor.Building.App.DAL.Template
{
    class TemplateStructureLinkService : BaseService, ITemplateStructureLinkService
    {
        public TemplateStructureLinkService(IBuildingDatabase database, IErrorService errorService) : base(database, errorService)
        {
        }

        public void Add(StructureLink templateStructureLink)
        {
            Database.Insert(templateStructureLink);
        }

        public void Delete(int templateStructureLinkId)
        {
            Database.Delete<StructureLink>(templateStructureLinkId);
        }

        public List<StructureLink> ListByParentId(int parentTemplateStructureId)
        {
            return Database.Table<StructureLink>().Where(l => l.TemplateParentStructureId == parentTemplateStructureId).ToList();
        }
    }
}
