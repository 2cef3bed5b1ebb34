/*
 * Drives an inspection's structure tree. Load fetches the inspection, builds its building or
 * structure tree, drops childless Building nodes and wraps the result in a TreeDataSource. The
 * selection handlers work out which row ranges of that data source must collapse or expand, and
 * they write Close and Start entries to the inspection log when the user moves to another
 * floor-like area. SelectStructure reaches a node by expanding every collapsed ancestor from the
 * top down through ExpandRecursive, which calls HandleOnSelected at each level and merges the
 * ranges. Load must run before the selection and logging methods, since they read Inspection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.ViewModel
{
    public class InspectionTreeViewModel : BaseViewModel
    {
        private readonly IStructureService _structureService;
        private readonly IInspectionLogService _inspectionLogService;
        private readonly IInspectionService _inspectionService;
        /// <summary>
        /// Set by Load and 0 until then; the checkpoint query uses whatever value it holds.
        /// </summary>
        private int _inspectionId;

        public TreeDataSource TreeDataSource { get; private set; }

        public Inspection Inspection { get; private set; }

        public InspectionTreeViewModel(IStructureService structureService, IInspectionService inspectionService, IErrorService errorService, IReadOnlyUserStoreService userStoreService, IInspectionLogService inspectionLogService)
            : base(errorService, userStoreService)
        {
            _structureService = structureService;
            _inspectionService = inspectionService;
            _inspectionLogService = inspectionLogService;
        }

        public async Task Load(int inspectionId)
        {
            try
            {
                _inspectionId = inspectionId;
                await Task.Run(() =>
                {
                    Inspection = _inspectionService.Get(inspectionId, false);
                    // Without a StructureId, the whole building tree below RootStructureId is
                    // loaded; with one, only the tree for that structure under the same root is
                    // loaded.
                    var tnodes = Inspection.StructureId == null
                        ? _structureService.GetBuildingTree(Inspection.RootStructureId, false,
                            inspectionId, Inspection.Type)
                        : _structureService.GetStructureTree(Inspection.RootStructureId, Inspection.StructureId.Value,
                            false,
                            inspectionId, Inspection.Type);

                    // Filtering runs before TreeDataSource is built, so removed nodes never become
                    // rows.
                    FilterOutEmptyPrivateUnits(tnodes);
                    TreeDataSource = new TreeDataSource(tnodes);
                });
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Failed loading inspection tree for inspectionId:'{inspectionId}'");
            }
        }

        public async Task<TreeDataSource.SelectedNodeUpdateRange> SelectStructure(int structureId,
            TreeDataSource treeDataSource, TreeNode previousSelectedTreeNode)
        {

            var selectedTreeNode = treeDataSource.Tree.First().Find(structureId);

            // Collapsed ancestors are expanded before the node itself, and the returned ranges
            // tell the view which rows to insert and remove.
            var treeUpdateRanges = await ExpandRecursive(treeDataSource, selectedTreeNode, previousSelectedTreeNode);

            return new TreeDataSource.SelectedNodeUpdateRange
            {
                SelectedNode = selectedTreeNode,
                ExpandRange = treeUpdateRanges.ExpandRange,
                CollapseRange = treeUpdateRanges.CollapseRange
            };
        }

        public async Task<TreeDataSource.TreeUpdateRanges> HandleOnSelected(TreeDataSource dataSource, TreeNode selectedTreeNode,
            TreeNode previousSelectedTreeNode)
        {
            try
            {
                var retVal = new TreeDataSource.TreeUpdateRanges();

                if (selectedTreeNode == null)
                    throw new Exception("Selected treeNode must not be null");

                var selectedStructureTreeNode = selectedTreeNode as StructureTreeNode;
                if (selectedStructureTreeNode == null)
                    throw new Exception("Selected structureTreeNode must not be null");

                // Selecting the already selected, expanded node acts as a toggle. It collapses the
                // node if allowed and returns at once, with no floor or building checks and no log
                // entries.
                if (selectedTreeNode == previousSelectedTreeNode && selectedTreeNode.IsExpanded)
                {
                    if (selectedTreeNode.CanToggleExpand())
                        //Collapse
                        retVal.CollapseRange = dataSource.Collapse(selectedTreeNode);
                    return retVal;
                }

                var previousSelectedStructureTreeNode = previousSelectedTreeNode as StructureTreeNode;
                var floorOfStructureChanged = false;

                if (previousSelectedStructureTreeNode != null)
                {
                    // The floor-like ancestor of each node decides whether the user changed area;
                    // GetFloorOfTreeNode defines the five types counted.
                    var floorOfPreviousSelectedNode = GetFloorOfTreeNode(previousSelectedTreeNode);
                    var floorOfSelectedNode = GetFloorOfTreeNode(selectedStructureTreeNode);

                    if (floorOfPreviousSelectedNode != null && floorOfPreviousSelectedNode != floorOfSelectedNode)
                    {
                        //Collapse
                        retVal.CollapseRange = dataSource.Collapse(floorOfPreviousSelectedNode);
                        floorOfStructureChanged = true;
                        //The floor of the structure has changed, save the state before going to the new floor
                        await SaveNodeState(floorOfPreviousSelectedNode, InspectionLogActionType.Close);
                        await SaveNodeState(floorOfSelectedNode, InspectionLogActionType.Start);
                    }

                    // When there is no previous area, only Start is logged; SaveNodeState does
                    // nothing if the new area is null too.
                    if (floorOfPreviousSelectedNode == null)
                    {
                        await SaveNodeState(floorOfSelectedNode, InspectionLogActionType.Start);
                    }
                }

                // The building check runs only when no floor change was found, so a floor collapse
                // takes priority and at most one CollapseRange is set.
                if (!floorOfStructureChanged && previousSelectedStructureTreeNode != null)
                {
                    var buildingOfPreviousSelectedNode = previousSelectedStructureTreeNode.FindParentWithType(new List<StructureType> { StructureType.Building }) as StructureTreeNode;
                    var buildingOfSelectedNode = selectedStructureTreeNode.FindParentWithType(new List<StructureType> { StructureType.Building }) as StructureTreeNode;

                    //The building of the structure has changed, collapse the previous building
                    if (buildingOfPreviousSelectedNode != null && buildingOfPreviousSelectedNode != buildingOfSelectedNode)
                        retVal.CollapseRange = dataSource.Collapse(buildingOfPreviousSelectedNode);
                }

                // Only a collapsed node that can toggle is expanded; otherwise ExpandRange stays
                // null.
                if (selectedTreeNode.CanToggleExpand() && !selectedTreeNode.IsExpanded)
                    //Expand
                    retVal.ExpandRange = dataSource.Expand(selectedTreeNode);

                return retVal;
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Failed to handle selecting in inspectionTree :'{Inspection?.Id}', selectedTreeNodeId:'{selectedTreeNode?.Id}', previousSelectedTreeNodeId:'{previousSelectedTreeNode?.Id}'");
            }
        }

        /// <summary>
        /// Writes a user-location log entry only for Floor, Staircase, Ceiling and Unit nodes.
        /// Other types, including SharedExtra, and null are ignored. Inspection must already be
        /// loaded, because its Id is read with .Value.
        /// </summary>
        public async Task SaveNodeState(StructureTreeNode structure, InspectionLogActionType actionType)
        {
            if (structure == null)
                return;

            switch (structure.Type)
            {
                case StructureType.Floor:
                    await _inspectionLogService.SaveUserLocation(Inspection.Id.Value, structure.Id.Value,
                        InspectionLogType.Floor, actionType);
                    break;
                case StructureType.Staircase:
                    await _inspectionLogService.SaveUserLocation(Inspection.Id.Value, structure.Id.Value,
                        InspectionLogType.Staircase, actionType);
                    break;
                case StructureType.Ceiling:
                    await _inspectionLogService.SaveUserLocation(Inspection.Id.Value, structure.Id.Value,
                        InspectionLogType.Ceiling, actionType);
                    break;
                case StructureType.Unit:
                    await _inspectionLogService.SaveUserLocation(Inspection.Id.Value, structure.Id.Value,
                        InspectionLogType.Unit, actionType);
                    break;
            }
        }

        /// <summary>
        /// The node must be a StructureTreeNode; otherwise tnode is null and the call throws. The
        /// result is whatever FindParentWithType returns for these five area types, or null.
        /// </summary>
        private StructureTreeNode GetFloorOfTreeNode(TreeNode selecetedTreeNode)
        {
            StructureTreeNode tnode = selecetedTreeNode as StructureTreeNode;
            return tnode.FindParentWithType(new List<StructureType>
            {
                StructureType.Floor,
                StructureType.Unit,
                StructureType.Staircase,
                StructureType.SharedExtra,
                StructureType.Ceiling

            }) as StructureTreeNode;
        }

        /// <summary>
        /// Logs Close for the area of the selected node when an inspection is closed. The task from
        /// SaveNodeState is not awaited, so this method returns before the log write finishes.
        /// </summary>
        public void SaveNodeStateBeforeCloseInspection(TreeNode selectedTreeNode)
        {
            var floor = GetFloorOfTreeNode(selectedTreeNode);

            SaveNodeState(floor, InspectionLogActionType.Close);
           
        }



        public async Task<List<CheckpointsStructureInfo>> GetEmptyMandatoryCheckPointInfos()
        {
            try
            {
                return await Task.Run(() => _inspectionService.GetEmptyMandatoryCheckPointInfos(_inspectionId));
            }

            catch (Exception e)
            {
                throw HandleException(e, $"Failed loading empty mandatory CheckPoint Infos for inspectionId:'{_inspectionId}'");
            }
        }

        /// <summary>
        /// Searches the Children lists of the nodes in tree, depth first, and removes nodeToRemove
        /// where found. At a level where it is removed, the remaining siblings are skipped. Entries
        /// of tree itself are never removed, and the result is always null.
        /// </summary>
        private static List<TreeNode> RemoveNode(IEnumerable<TreeNode> tree, TreeNode nodeToRemove)
        {
            foreach (var node in tree)
            {
                if (node.Children.Remove(nodeToRemove))
                    return null;
                RemoveNode(node.Children, nodeToRemove);
            }

            return null;
        }

        /// <summary>
        /// Each call tests every node in tree and then each of its children, and recurses into the
        /// grandchildren's list, so every depth is tested once. Matches are collected instead of
        /// removed, so no list changes while it is being enumerated.
        /// </summary>
        private static void SearchForNodesBasedOnPredicate(IEnumerable<TreeNode> tree, Predicate<TreeNode> predicate, ICollection<TreeNode> nodesToRemove)
        {
            foreach (var node in tree)
            {
                if (predicate(node))
                    nodesToRemove.Add(node);
                foreach (var child in node.Children)
                {
                    if (predicate(child))
                        nodesToRemove.Add(child);
                    SearchForNodesBasedOnPredicate(child.Children, predicate, nodesToRemove);
                }
            }
        }

        private static void FilterOutEmptyPrivateUnits(IList<TreeNode> tree)
        {
            var nodesToRemove = new List<TreeNode>();

            // Matches Building nodes that have no children; they are removed only after the whole
            // search has finished.
            SearchForNodesBasedOnPredicate(tree, node =>
            {
                var structureTreeNode = node as StructureTreeNode;
                return structureTreeNode != null &&
                       structureTreeNode.Type == StructureType.Building &&
                       !structureTreeNode.Children.Any();

            }, nodesToRemove);

            foreach (var node in nodesToRemove)
                RemoveNode(tree, node);
        }

        private async Task<TreeDataSource.TreeUpdateRanges> ExpandRecursive(TreeDataSource dataSource, TreeNode selectedTreeNode,
            TreeNode previousSelectedTreeNode)
        {
            var retVal = new TreeDataSource.TreeUpdateRanges();

            // Recursion climbs to the highest collapsed ancestor first, so expansion runs top-down
            // and each parent's rows exist before its child expands.
            if (selectedTreeNode?.Parent != null && selectedTreeNode.Parent.IsExpanded == false)
            {
                var intermediateValue = await ExpandRecursive(dataSource, selectedTreeNode.Parent, previousSelectedTreeNode);
                retVal = intermediateValue;
            }

            // HandleOnSelected also runs for each collapsed ancestor, so floor or building changes
            // along the path can be logged or collapsed at any level.
            var result = await HandleOnSelected(dataSource, selectedTreeNode, previousSelectedTreeNode);

            //Check if strange deletions happen
            if (retVal.CollapseRange == null)
            {
                // Only one level may report a collapse; a second one throws, and since this method
                // has no catch, the exception is not passed through HandleException here.
                retVal.CollapseRange = result.CollapseRange;
            }
            else if (result.CollapseRange != null)
            {
                throw new Exception("Tree has already been collapsed");
            }
            //Check if strange expansions happen
            if (retVal.ExpandRange == null)
            {
                retVal.ExpandRange = result.ExpandRange;
            }
            else if (result.ExpandRange != null)
            {
                // Deeper expansions are merged by extending the first range. For example, a parent
                // range 3..5 and a child range 6..7 give 7 - 6 + 1 = 2 rows, so LastIndex becomes
                // 5 + 2 = 7 and the merged range is 3..7.
                var amountOfElements = result.ExpandRange.LastIndex - result.ExpandRange.FirstIndex + 1;
                retVal.ExpandRange.LastIndex += amountOfElements;

            }

            return retVal;
        }
    }
}
