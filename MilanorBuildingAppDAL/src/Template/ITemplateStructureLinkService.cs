/*
 * Contract for template structure links: add a link, delete one by id, or list the links under a
 * parent structure id.
 */
using Milanor.Building.App.Model.Table.Template;
using System.Collections.Generic;

namespace Milanor.Building.App.DAL.Template
{
    public interface ITemplateStructureLinkService
    {
        void Add(StructureLink templateStructureLink);
        void Delete(int templateStructureLinkId);
        List<StructureLink> ListByParentId(int parentTemplateStructureId);
    }
}
