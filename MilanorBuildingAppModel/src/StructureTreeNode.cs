/*
 * A tree node for a building structure that carries the structure's stored fields and adapts them
 * to the generic tree behaviour used by the list view. It never allows deletion or an action
 * button, and it leaves the detail button choice unset. Only non-root nodes whose type is not an
 * element type can expand or collapse, and every root reads as expanded, so its children stay
 * visible. GetPath and FindParentWithType walk up the Parent chain, passing only through structure
 * nodes.
 */
using System;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.Common.Rules.Business;

namespace Milanor.Building.App.Model
{
    public class StructureTreeNode : TreeNode, IStructure, ISortedStructure
    {
        public StructureType Type { get; set; }
        public int? ParentStructureId { get; set; }
        public int? BuildingStructureId { get; set; }
        public int? SiteStructureId { get; set; }
        public int? SiteId { get; set; }
        public int? AddressId { get; set; }
        public string IconReference { get; set; }
        public int Index { get; set; }

        public int? TemplateStructureId { get; set; }
        public string Description { get; set; }
        public string Reference { get; set; }
        public int? NumberOfRooms { get; set; }
        [Obsolete]
        public string Surface { get; set; }
        public decimal? SurfaceArea { get; set; }
        public DateTime? ClientCreatedOn { get; set; }
        public DateTime? ClientModifiedOn { get; set; }
        public int Version { get; set; }
        public int? CreatedBy { get; set; }
        public int? ModifiedBy { get; set; }
        public bool IsDeleted { get; set; }
        public Guid? Guid { get; set; }
        public override bool IsMarkedAsChecked { get; set; }
        /// <summary>
        /// The path is the type name alone, or the type and icon reference joined by an underscore:
        /// a Building with reference "A" gives "Building_A".
        /// </summary>
        public override string IconReferencePath { get => IconReference != null ? $"{Type}_{IconReference}" : Type.ToString(); }
        public override string OptionalInfoIconPath => null;
        public bool flag;

        bool _isExpanded;

        public override bool CanBeDeleted()
        {
            return false;
        }

        public override bool CanToggleExpand()
        {
            // Roots, which have no parent, and element-type structures can never toggle; the
            // element types come from the structure business rules.
            return Parent != null && !StructureBusinessRules.GetStructureElementTypes().Contains(Type);
        }

        public override bool ShowActionButton()
        {
            return false;
        }

        public override bool? WithDetailButton()
        {
            return default(bool?);
        }

        public override bool IsExpanded
        {
            // CanToggleExpand is false for any root, so the left side is true for every root and
            // roots always read as expanded; other nodes report the stored flag.
            get => Parent == null && !CanToggleExpand() || _isExpanded;
            set
            {
                // Setting is ignored on nodes that cannot toggle, so element nodes keep reading
                // collapsed and roots keep reading expanded.
                if (CanToggleExpand())
                    _isExpanded = value;
            }
        }

        public override BackgroundColorType BackgroundColor => BackgroundColorType.Transparent;

        public override void Update(TreeNode treeNode)
        {
            base.Update(treeNode);
            // The base copies the label; the icon reference is copied as well only when the source
            // is also a structure node.
            if (treeNode is StructureTreeNode structureTreeNode)
                IconReference = structureTreeNode.IconReference;
        }

        public TreeNode FindParentWithType(List<StructureType> structureTypes)
        {
            // Matches this node first, then asks each structure ancestor in turn; it returns null
            // once the root or a non-structure parent is reached without a match.
            if (structureTypes.Contains(Type))
                return this;

            return Parent is StructureTreeNode ? ((StructureTreeNode)Parent).FindParentWithType(structureTypes) : null;
        }

        /// <summary>
        /// Collects the nodes from this one up to the root or the first parent that is not a
        /// structure node, which is bottom-up unless topDown is
        /// set. Building and site labels are dropped only when the path has more than one node, so
        /// a lone building still has a label. Unit labels are dropped even then, which can leave an
        /// empty string.
        /// </summary>
        public string GetPath(string seperator = " / ", bool topDown = false, bool withSiteLabel = false, bool withBuildingLabel = false, bool withPrivateUnitsLabel = false)
        {
            var nodes = new List<StructureTreeNode> { this };
            var currentTreeNode = this;

            // The walk stops at the first parent that is not a structure node, so ancestors above
            // it are left out of the path.
            while (currentTreeNode.Parent is StructureTreeNode parentStructureNode)
            {
                currentTreeNode = parentStructureNode;
                nodes.Add(currentTreeNode);
            }
            if (topDown)
                nodes.Reverse();
            // Each count is checked after earlier removals. For a building under a site, the
            // building is removed first, leaving one node, so the site check then keeps the site
            // and the result is the site label alone.
            if (!withBuildingLabel && nodes.Count > 1)
                nodes.RemoveAll(s => s.Type == StructureType.Building);

            if (!withSiteLabel && nodes.Count > 1)
                nodes.RemoveAll(s => s.Type == StructureType.Site);

            if (!withPrivateUnitsLabel)
                nodes.RemoveAll(s => s.Type == StructureType.Unit);

            return string.Join(seperator, nodes.Select(s => s.Label));
        }
    }
}
