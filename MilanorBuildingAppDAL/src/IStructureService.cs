/*
 * Declares structure tree work: reading, adding and updating structures, creating them from a
 * template under a parent, building tree views of a building or subtree, composing path labels,
 * deleting after a summary, reordering, duplicating and counting children.
 */
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface IStructureService
    {
        Structure Get(int structureId);
        Task Add(Structure structure);
        void Update(Structure structure);
        /// <summary>
        /// The parent id is required; building id, site id and index may be null.
        /// </summary>
        Task<Structure> CreateFromTemplate(StructureTemplateDetail template, int parentStructureId, int? buildingStructureId, 
            int? siteStructureId, int? index);
        /// <summary>
        /// Elements are left out by default; inspection id and type can narrow the tree.
        /// </summary>
        List<TreeNode> GetBuildingTree(int buildingStructureId, bool includeElements = false, int? inspectionId = null, InspectionType? inspectionType = null);
        List<TreeNode> GetStructureTree(int rootStructureId, int structureId, bool includeElements = false, int? inspectionId = null, InspectionType? inspectionType = null);
        List<string> GetBuildingLayerNameProposals(List<string> currentBuildingLayerNames);
        List<Structure> ListByParent(int parentStructureId);
        List<Structure> List();
        /// <summary>
        /// Separator defaults to space, slash, space; the flags choose direction and whether root
        /// and private unit labels appear.
        /// </summary>
        string GetStructurePath(int? structureId, string seperator = " / ", bool topDown = false, bool withRootLabel = false, bool withPrivateUnitsLabel = false);
        /// <summary>
        /// The summary can be read before DeleteStructure is called.
        /// </summary>
        DeleteStructureSummary GetDeleteStructureSummary(int structureId);
        void DeleteStructure(int structureId);
        void UpdateOrderOfStructures(List<ISortedStructure> structures);
        /// <summary>
        /// The number of duplicates may be null.
        /// </summary>
        Task Duplicate(int structureId, int? numberOfDuplicates = null);
        int GetChildStructuresNumber(int parentStructureId);
        Structure GetParentStructure(int structureId);
    }
}
