/*
 * Keeps a tree of nodes and a flat list of its visible rows for list display, and reports which
 * index ranges change when nodes expand, collapse, are added or are deleted. TreeDataSource
 * rebuilds FlatList from the roots after each change, descending only into expanded nodes. Ranges
 * are read before a collapse or delete and after an expand or add, so they point at the rows that
 * disappear or appear. TreeNode keeps the parent and child links and leaves expand rules, icons
 * and buttons to subclasses.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Newtonsoft.Json;
using SQLite;

namespace Milanor.Building.App.Model
{
    public class TreeDataSource
    {
        public List<TreeNode> Tree { get; private set; }
        public List<TreeNode> FlatList { get; private set; }

        /// <summary>
        /// Inclusive pair of FlatList indices.
        /// </summary>
        public class Range
        {
            public int FirstIndex;
            public int LastIndex;
        }

        public class TreeUpdateRanges
        {
            public Range ExpandRange { get; set; }
            public Range CollapseRange { get; set; }
        }

        public class SelectedNodeUpdateRange
        {
            public TreeNode SelectedNode { get; set; }
            public Range ExpandRange { get; set; }
            public Range CollapseRange { get; set; }
        }

        /// <summary>
        /// The given list is kept as Tree, so later changes to it or its nodes appear after the
        /// next rebuild.
        /// </summary>
        public TreeDataSource(List<TreeNode> tree)
        {
            FlatList = new List<TreeNode>();
            Tree = tree;
            Update();
        }

        public TreeDataSource(TreeNode tree)
        {
            FlatList = new List<TreeNode>();
            Tree = new List<TreeNode> { tree };
            Update();
        }

        public int Count
        {
            get { return FlatList.Count; }
        }

        public TreeNode this[int i] { get { return FlatList[i]; } }

        void Update()
        {
            // With a null tree the flat list is left as it was, which is empty right after
            // construction.
            if (Tree != null)
            {
                FlatList = new List<TreeNode>();
                foreach (var node in Tree)
                    FlatList.AddRange(node.VisibleNodesAsList());
            }
        }

        public int IndexOf(TreeNode treeNode)
        {
            return FlatList.IndexOf(treeNode);
        }

        public Range Expand(TreeNode treeNode)
        {
            // Only a collapsed node that can toggle and has children is expanded; otherwise null
            // is returned and nothing changes.
            if (treeNode.CanToggleExpand() && treeNode.Children.Any() && !treeNode.IsExpanded)
            {

                // Children are set collapsed first so that only one new level appears; subclasses
                // may ignore the setter.
                foreach (var childNode in treeNode.Children)
                    childNode.IsExpanded = false;

                treeNode.IsExpanded = true;

                Update();

                // Indices are taken after the rebuild, so the range covers the newly shown rows: a
                // node at index 4 with three leaf children gives 5 to 7.
                var firstIndex = IndexOf(treeNode) + 1;
                var lastIndex = IndexOf(GetLastVisibleChild(treeNode));

                return new Range { FirstIndex = firstIndex, LastIndex = lastIndex };
            }

            return null;
        }

        public Range Collapse(TreeNode treeNode)
        {
            if (treeNode.CanToggleExpand() && treeNode.Children.Any() && treeNode.IsExpanded)
            {
                // Indices are read before collapsing, because these rows leave FlatList
                // afterwards.
                var firstIndex = IndexOf(treeNode) + 1;
                var lastIndex = IndexOf(GetLastVisibleChild(treeNode));

                // Collapses expanded descendants too, so a later expand shows only one level
                // again.
                CollapseRecursive(treeNode);
                Update();

                return new Range { FirstIndex = firstIndex, LastIndex = lastIndex };
            }

            return null;
        }

        private void CollapseRecursive(TreeNode treeNode)
        {
            foreach (var child in treeNode.Children)
            {
                // Goes through Collapse, which re-checks the node and rebuilds the flat list
                // itself; the ranges it returns are discarded.
                if (child.IsExpanded)
                    Collapse(child);
            }

            treeNode.IsExpanded = false;
        }

        public Range Delete(TreeNode treeNode)
        {
            // The range is the node and its visible descendants, read before removal; a node not
            // in FlatList gives -1.
            var firstIndex = IndexOf(treeNode);
            var lastIndex = IndexOf(GetLastVisibleChild(treeNode));

            // The node must have a parent, so roots cannot be deleted this way.
            treeNode.Parent.Remove(treeNode);

            Update();

            return new Range { FirstIndex = firstIndex, LastIndex = lastIndex };
        }

        public Range Add(TreeNode newlyAddedChild)
        {
            // With a collapsed parent, expanding it reveals the new child along with its siblings,
            // and that range is returned; if the parent cannot expand, the result is null.
            if (!newlyAddedChild.Parent.IsExpanded)
            {
                return Expand(newlyAddedChild.Parent);
            }
            else
            {
                // The parent is already open, so only the new node and its visible subtree are
                // inserted.
                Update();

                var firstIndex = IndexOf(newlyAddedChild);
                var lastIndex = IndexOf(GetLastVisibleChild(newlyAddedChild));

                return new Range { FirstIndex = firstIndex, LastIndex = lastIndex };
            }
        }

        TreeNode GetLastVisibleChild(TreeNode treeNode)
        {
            if (treeNode.Children.Any() && treeNode.IsExpanded)
            {
                // Follows the last child down while nodes are expanded, reaching the bottom
                // displayed row of the subtree.
                return GetLastVisibleChild(treeNode.Children.Last());
            }

            return treeNode;
        }

        public Range ChildrenRange(TreeNode parent)
        {
            // The parent needs at least one child, or First throws.
            var startIndex = IndexOf(parent.Children.First());
            var endIndex = IndexOf(GetLastVisibleChild(parent));

            return new Range { FirstIndex = startIndex, LastIndex = endIndex };
        }

        /// <summary>
        /// Swapping children changes only the order of visible rows, so a rebuild is enough.
        /// </summary>
        public void ReOrder()
        {
            Update();
        }
    }

    public abstract class TreeNode
    {
        /// <summary>
        /// Add and Remove keep each child's Parent in step with this list.
        /// </summary>
        private readonly List<TreeNode> _children;

        protected TreeNode()
        {
            _children = new List<TreeNode>();
        }

        public int? Id { get; set; }
        public string Label { get; set; }
        public int? Count { get; set; }
        public TreeNode Parent { get; set; }
        public List<TreeNode> Children { get { return _children; } }
        /// <summary>
        /// Depth is found by walking up the parents on every read: a root is 0 and its child is 1.
        /// </summary>
        public int Level { get
            {
                if (Parent != null)
                    return Parent.Level + 1;
                return 0;
            } }
        public bool ShowOptionalInfoIcon { get; set; }
        public enum BackgroundColorType
        {
            Transparent,
            BlackTransparent,
            BlackVeryTransparent,
            NotSpecified,
            Urgent
        }
        public virtual BackgroundColorType BackgroundColor
        {
            get
            {
                // Top-level rows get the darker background unless a subclass overrides this.
                return Level == 0 ? BackgroundColorType.BlackTransparent : BackgroundColorType.Transparent;
            }
        }

        public void Add(TreeNode node)
        {
            // A node can have only one parent; it must be removed from the old parent first, or
            // this throws.
            if (node.Parent != null)
                throw new Exception(string.Format("Node with Id:'{0}' already has a Parent, use remove first", node.Id));

            node.Parent = this;

            _children.Add(node);
        }

        public void Remove(TreeNode node)
        {
            // Both the parent link and list membership must match; otherwise this throws and
            // changes nothing.
            if (node.Parent == this && _children.Contains(node))
            {
                node.Parent = null;

                _children.Remove(node);
            }
            else
            {
                throw new Exception(string.Format("Node with Id:'{0}' is not an direct child of node:'{1}'", node.Id, Id));
            }
        }

        public List<TreeNode> VisibleNodesAsList()
        {
            var nodeList = new List<TreeNode>() { this };

            // A collapsed node appears itself but hides its whole subtree.
            if (IsExpanded)
            {
                foreach (var child in _children)
                {
                    nodeList.AddRange(child.VisibleNodesAsList());
                }
            }

            return nodeList;
        }

        public TreeNode Find(int id, Type type = null)
        {
            // When the id matches but the type does not, this branch returns null without
            // searching this node's children.
            if (Id == id)
            {
                // The type must match exactly; subclasses of the given type do not count.
                if (type == null || GetType() == type)
                    return this;
            }
            else
            {
                foreach (var child in _children)
                {
                    var node = child.Find(id, type);
                    if (node != null)
                        return node;
                }
            }

            return null;
        }
        public virtual void Update(TreeNode treeNode)
        {
            // The base copies only the label; subclasses add their own fields.
            Label = treeNode.Label;
        }

        public void SetAsRoot()
        {
            // Only clears this node's link; the old parent's child list still holds it.
            Parent = null;
        }

        public void SwitchOrder(int index1, int index2)
        {
            // Swaps two children in place, and out-of-range indices throw; FlatList reflects the
            // swap only after ReOrder.
            var tmp = _children[index1];
            _children[index1] = _children[index2];
            _children[index2] = tmp;
        }
        public List<TreeNode> ToFlatList() {
            // Unlike VisibleNodesAsList, includes every descendant whether expanded or not, in
            // pre-order.
            var tempNodeList = new List<TreeNode>() {
                this
            };
            foreach (var child in _children) {
                tempNodeList.AddRange(child.ToFlatList());
            }
            return tempNodeList;
        }

        public abstract bool IsExpanded { get; set; }
        public abstract string IconReferencePath { get; }
        public abstract string OptionalInfoIconPath { get; }

        public abstract bool CanBeDeleted();
        public abstract bool CanToggleExpand();
        public abstract bool ShowActionButton();
        public abstract bool? WithDetailButton();
        public abstract bool IsMarkedAsChecked { get; set; }
    }

    public static class TreeListExtensions
    {
        public static TreeNode FindNode(this List<TreeNode> tree, int rootStructureId)
        {
            // Searches each root in turn and returns the first match, or null. No type is passed,
            // so a node of any type with that id matches.
            TreeNode node = null;
            foreach (var root in tree)
            {
                node = root.Find(rootStructureId);
                if (node != null)
                    break;
            }

            return node;
        }
    }
}
