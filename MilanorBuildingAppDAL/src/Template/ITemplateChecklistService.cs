/*
 * Read-only contract for template checklists: list nodes for a building structure with a nullable
 * node type, fetch a node's detail, or get its label.
 */
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common.Enums;
using System.Collections.Generic;

namespace Milanor.Building.App.DAL.Template
{
    public interface ITemplateChecklistService
    {
        List<ChecklistNode> List(int buildingStructureId, TemplateChecklistNodeType? checklistType);
        TemplateChecklistNodeDetail Get(int templateChecklistNodeId);
        string GetChecklistNodeLabel(int templateChecklistNodeId);
    }
}
