/*
 * Reacts to selecting a tree node, given the previously selected one, and asynchronously returns
 * update ranges.
 */
using System.Threading.Tasks;

namespace Milanor.Building.App.Model
{
    public interface ITreeSelectionHandler
    {
        Task<TreeDataSource.TreeUpdateRanges> OnSelected(
            TreeDataSource dataSource, TreeNode selectedNode, TreeNode previousSelectedNode);
    }
}
