/*
 * Reads template checklists. Get loads a node and its whole non-deleted subtree with three
 * queries. Each query shares one recursive SQLite CTE. The flat rows are then linked into a tree
 * in memory, and check points and multimedia are attached by node id. List returns the top-level
 * checklists for a site, filtered by type and per-site visibility and ordered by Index.
 */
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.DAL.Template
{
    internal class TemplateChecklistService : BaseService, ITemplateChecklistService
    {
        public TemplateChecklistService(IBuildingDatabase database, IErrorService errorService) : base(database, errorService)
        {
        }

        /// <summary>
        /// Returns null when the start node does not exist or is deleted, because the CTE anchor
        /// then matches nothing.
        /// </summary>
        public TemplateChecklistNodeDetail Get(int templateChecklistNodeId)
        {
            var flatNodes = Database.Query<TemplateChecklistNodeDetail>(FullChecklistQuery, templateChecklistNodeId).ToList();
            var checkPoints = Database.Query<ChecklistNodeCheckPoint>(CheckPointsByChecklistQuery, templateChecklistNodeId).ToList();

            Dictionary<int?, TemplateChecklistNodeDetail> checklistLockup = flatNodes.ToDictionary(n => n.Id, n => n);
            var checkPointsLookup = checkPoints.ToLookup(n => n.TemplateChecklistNodeId, n => n);
            // The start node is found by its id, so a non-root id yields its loaded subtree.
            var root = flatNodes.FirstOrDefault(n => n.Id == templateChecklistNodeId);

            var multimediaWithChecklistNodeId = Database.Query<MultimediumWithChecklistNodeId>(MultimediaForChecklistQuery, templateChecklistNodeId).ToList();
            var multimediaLookup = multimediaWithChecklistNodeId.ToLookup(m => m.TemplateChecklistNodeId, m => m);

            foreach (var node in flatNodes)
            {
                // The start node's parent is not among the loaded rows, so linking it would fail
                // the dictionary lookup. Every other node's parent is present, because the CTE
                // only descends through loaded nodes. Children are appended in row order, and the
                // query has no ORDER BY.
                if (node.ParentId != null && node.Id != templateChecklistNodeId)
                {
                    checklistLockup[node.ParentId].ChildNodes.Add(node);
                }

                // Nodes with no check points or media keep whatever their CheckPoints and
                // Multimedia already held.
                if (checkPointsLookup.Contains(node.Id.Value))
                {
                    node.CheckPoints = checkPointsLookup[node.Id.Value].ToList();
                }

                if (multimediaLookup.Contains(node.Id.Value))
                {
                    // The rows arrive sorted by node and Index, so each node's media list keeps
                    // Index order.
                    node.Multimedia = multimediaLookup[node.Id.Value].ToList<Multimedium>();
                }
            }
            return root;
        }

        public string GetChecklistNodeLabel(int templateChecklistNodeId)
        {
            // Single throws when no non-deleted node has this id.
            var checklistNode = Database.Table<ChecklistNode>().Single(n => n.Id == templateChecklistNodeId && n.IsDeleted == false);

            return checklistNode.Label;
        }

        /// <summary>
        /// A null type means Default. Example: asking for Default returns roots typed Default and
        /// also roots with no type. A root is hidden when its site has a visibility row with
        /// IsVisible false for it.
        /// </summary>
        public List<ChecklistNode> List(int rootStructureId, TemplateChecklistNodeType? checklistType)
        {
            checklistType = checklistType ?? TemplateChecklistNodeType.Default;

            var checklistIdsToHide = Database.Table<ChecklistVisibility>()
                .Where(x => x.RootStructureId == rootStructureId && !x.IsVisible)
                .Select(x => x.TemplateChecklistRootNodeId)
                .ToList();

            // Roots with no RootStructureId are shared by all sites. Deleted roots are filtered
            // out here.
            var rootChecklists = Database.Table<ChecklistNode>()
                .Where(x => x.ParentId == null && x.IsDeleted == false && (x.RootStructureId == null || x.RootStructureId == rootStructureId))
                .ToList();

            foreach (var checklist in rootChecklists)
            {
                // This only changes the loaded objects. Nothing is written back, and without it
                // untyped roots would never match the type filter.
                checklist.Type = checklist.Type ?? TemplateChecklistNodeType.Default;
            }

            var checkLists = rootChecklists.Where(x => x.Type == checklistType && x.Id.HasValue && !checklistIdsToHide.Contains(x.Id.Value))
                                           .OrderBy(x => x.Index)
                                           .ToList();

            return checkLists;
        }

        /// <summary>
        /// Returns the shared and site-specific top-level checklists that are Default or untyped,
        /// with no visibility filtering and no ordering.
        /// </summary>
        private List<ChecklistNode> GetCheckUpList(int? rootStructureId)
        {
            return Database.Table<ChecklistNode>()
                .Where(l => l.ParentId == null 
                    && l.IsDeleted == false 
                    && (l.RootStructureId == null || l.RootStructureId == rootStructureId)
                    && (l.Type == TemplateChecklistNodeType.Default || l.Type == null))
                .ToList();
        }

        /// <summary>
        /// The anchor selects the start node if it is not deleted. The recursive part adds
        /// non-deleted children, so a deleted node cuts off its whole subtree. The single ? is
        /// bound to the start node id, and each query below prepends this CTE.
        /// </summary>
        private static readonly string RecursiveChecklistQuery = @"
            WITH RECURSIVE RecursiveChecklistNode(Id, ParentId,[Index]) AS (
				SELECT Id, ParentId, [Index] FROM TemplateChecklistNode where Id = ? and IsDeleted = 0
					UNION ALL
				SELECT child.Id, child.ParentId, child.[Index]
				FROM TemplateChecklistNode child
				JOIN RecursiveChecklistNode parent ON child.ParentId = parent.Id
				WHERE child.IsDeleted = 0
			)
        ";

        private static readonly string FullChecklistQuery = $@"
            {RecursiveChecklistQuery}
            SELECT
                cl.*
            FROM
                TemplateChecklistNode cl
            JOIN
                RecursiveChecklistNode checklistNode ON checklistNode.Id = cl.Id
            WHERE
                cl.IsDeleted = 0
        ";

        /// <summary>
        /// Returns the link columns together with the media columns, read into
        /// MultimediumWithChecklistNodeId. Only non-deleted links are included.
        /// </summary>
        private static readonly string MultimediaForChecklistQuery = $@"
            {RecursiveChecklistQuery}
            SELECT
                tm.TemplateChecklistNodeId
                ,tm.[Index]
                ,tm.[Filename]
                ,m.*
            FROM
                TemplateChecklistNodeMultimedium tm
            JOIN
                RecursiveChecklistNode checklistNode ON checklistNode.Id = tm.TemplateChecklistNodeId
            JOIN
                Multimedium m ON tm.MultimediumId = m.Id
            WHERE
                tm.IsDeleted = 0
            ORDER BY
                tm.TemplateChecklistNodeId, tm.[Index]
        ";

        private static readonly string CheckPointsByChecklistQuery = $@"
            {RecursiveChecklistQuery}
			SELECT
                cp.*
            FROM
                TemplateChecklistNodeCheckPoint cp
            JOIN
                RecursiveChecklistNode checklistNode ON checklistNode.Id = cp.TemplateChecklistNodeId
            WHERE
                cp.IsDeleted = 0
            ";

        /// <summary>
        /// Carries the link's node id and Index alongside the media fields so that rows can be
        /// grouped per node.
        /// </summary>
        private class MultimediumWithChecklistNodeId : Multimedium
        {
            public int Index { get; set; }
            public int TemplateChecklistNodeId { get; set; }
        }
    }
}
