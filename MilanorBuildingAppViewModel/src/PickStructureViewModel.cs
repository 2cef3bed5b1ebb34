/*
 * Builds the structure tree shown when picking a structure in a building. Init loads the tree for
 * the whole building, or as seen from one structure, and can narrow it to the children of a given
 * root. It can then prune it to the wanted structure types. Finally, when only a single Root or
 * Roofs node remains on top, it lifts that node's children to the top. FilterTree and
 * DoesTreeIncludeTypes recurse together. A child survives if it has a picked type or has a
 * descendant that does.
 */
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Milanor.Building.App.ViewModel;

public class PickStructureViewModel : BaseViewModel
{
    private readonly IStructureService _structureService;

    public List<TreeNode> Tree { get; private set; }
    public List<StructureType>? PickTypes { get; private set; }

    public PickStructureViewModel(IStructureService structureService, 
        IErrorService errorService, 
        IReadOnlyUserStoreService userStoreService)
        : base(errorService, userStoreService)
    {
        _structureService = structureService;
    }

    /// <summary>
    /// The order matters: load, then narrow to rootStructureId, then filter, then collapse. Tree is
    /// replaced on each step, so the result exists only after the awaited task ends.
    /// </summary>
    public async Task Init(int buildingStructureId, List<StructureType>? pickTypes, int? rootStructureId = null, int? structureId = null)
    {
        try
        {
            PickTypes = pickTypes;
            await Task.Run(() =>
            {
                if (structureId == null)
                {
                    Tree = _structureService.GetBuildingTree(buildingStructureId);
                }
                else
                {
                    Tree = _structureService.GetStructureTree(buildingStructureId, (int)structureId, true);
                }
                if (rootStructureId != null)
                {
                    // Narrowing to Children leaves those nodes still pointing at the node above.
                    // The parent is cleared below only when filtering runs.
                    Tree = Tree.FindNode((int)rootStructureId).Children;
                }

                if (PickTypes != null)
                {
                    foreach (var node in Tree)
                    {
                        // Top nodes become roots of the pick tree. Filtering removes only their
                        // children, never the top nodes themselves.
                        node.Parent = null;
                        FilterTree(node);
                    }
                }

                // For example, a tree [Root{A, B}] becomes [A, B] with A and B detached from Root.
                // Any other single top node is kept as is.
                if (Tree.Count == 1 && Tree[0] is StructureTreeNode structureTreeNode)
                {
                    if (structureTreeNode.Type == StructureType.Root || structureTreeNode.Type == StructureType.Roofs)
                    {
                        Tree = Tree[0].Children;
                        foreach (var node in Tree)
                        {
                            node.Parent = null;
                        }
                    }
                }
            });
        }
        catch (Exception e)
        {
            throw HandleException(e, $"Failed initializing PickStructureViewModel with buildingStructureId:'{buildingStructureId}'");
        }
    }

    /// <summary>
    /// This walks over a copy of Children because Remove alters the live collection. For example,
    /// with PickTypes [Floor], Wing→Floor is kept and recursed into, while an Annex with no Floor
    /// below it is removed. A kept node of a picked type still has its unmatched branches pruned.
    /// </summary>
    private void FilterTree(TreeNode treeNode)
    {
        if (PickTypes != null)
        {
            foreach (var node in treeNode.Children.ToList())
            {
                if (node is StructureTreeNode structureTreeNode)
                {
                    if (PickTypes.Contains(structureTreeNode.Type))
                    {
                        FilterTree(node);
                    }
                    else if (DoesTreeIncludeTypes(node, PickTypes))
                    {
                        FilterTree(node);
                    }
                    else
                    {
                        treeNode.Remove(node);
                    }
                }
                else if (DoesTreeIncludeTypes(node, PickTypes))
                {
                    FilterTree(node);
                }
                else
                {
                    treeNode.Remove(node);
                }
            }
        }
    }

    /// <summary>
    /// This checks only the descendants of treeNode, not the node itself. It goes depth-first and
    /// returns at the first node whose type is in the list. Nodes that are not StructureTreeNode
    /// are searched through but never match.
    /// </summary>
    private static bool DoesTreeIncludeTypes(TreeNode treeNode, List<StructureType> types)
    {
        foreach (var node in treeNode.Children)
        {
            if (node is StructureTreeNode structureTreeNode)
            {
                var type = structureTreeNode.Type;
                if (types.Contains(type))
                {
                    return true;
                }
            }

            if (DoesTreeIncludeTypes(node, types))
            {
                return true;
            }
        }

        return false;
    }
}
