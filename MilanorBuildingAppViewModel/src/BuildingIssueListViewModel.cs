/*
 * Builds a per-structure list of a building's issues and filters it by structure and by a search
 * text. LoadBuildingIssues must run first: it stores the building and its full issue list, which
 * FilterIssues, GroupIssues and AddIssue all read. Both grouping paths rebuild IssueDictionary,
 * keyed by structure id and display path. Each key's list holds every issue whose structure sits
 * in that node's subtree. SelectedStructureLabel always shows the scope of the current view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using Milanor.Building.Common.Rules.Business;
using Milanor.Common.Enums;

namespace Milanor.Building.App.ViewModel
{
    public class BuildingIssueListViewModel : BaseViewModel
    {
        private readonly IIssueService _issueService;
        private readonly IStructureService _structureService;
        private readonly IBuildingService _buildingService;
        /// <summary>
        /// Full, unfiltered issue list for the loaded building; every filter pass starts again from
        /// it.
        /// </summary>
        private List<IssueSummary> _issues;
        private BuildingSummary _building;
        private int? _selectedStructureId;

        /// <summary>
        /// Reflects the loaded list, not what is left in IssueDictionary after filtering.
        /// </summary>
        public bool HasIssues => _issues.Any();
        /// <summary>
        /// Rebuilt on each grouping or filter call; consumers read it after LoadBuildingIssues or
        /// FilterIssues returns.
        /// </summary>
        public Dictionary<StructureKey, List<IssueSummary>> IssueDictionary { get; private set; }

        /// <summary>
        /// Current value when applying a filter
        /// Null if no filter is applied
        /// </summary>
        public string SelectedStructureLabel { get; private set; }

        public BuildingIssueListViewModel(IIssueService issueService,
                                          IStructureService structureService,
                                          IBuildingService buildingService,
                                          IErrorService errorService,
                                          IReadOnlyUserStoreService userStoreService)
            : base(errorService, userStoreService)
        {
            _issueService = issueService;
            _structureService = structureService;
            _buildingService = buildingService;
        }

        /// <summary>
        /// Loads the building issues.
        /// </summary>
        /// <returns>The building issues.</returns>
        /// <param name="buildingStructureId">Building structure identifier.</param>
        public async Task LoadBuildingIssues(int buildingStructureId)
        {
            try
            {
                // The service calls and grouping run on a thread-pool thread, so every property is
                // set off the caller's thread.
                await Task.Run(() =>
                {
                    _building = _buildingService.Get(buildingStructureId);
                    _issues = _issueService.List(rootStructureId: buildingStructureId);

                    // A fresh dictionary is needed before GroupIssues, because GroupIssues only
                    // adds entries to it.
                    IssueDictionary = new Dictionary<StructureKey, List<IssueSummary>>();
                    GroupIssues();

                    Title = Localization.Summary;
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed loading Building Issues for buildingStructureId:'{buildingStructureId}'");
            }
        }

        /// <summary>
        /// A null structureId regroups the whole building; otherwise the result is at most one
        /// entry, covering the chosen structure and its descendants.
        /// </summary>
        public void FilterIssues(int? structureId, string searchQuery = null)
        {
            // Cleared first, so an unknown structure or a scope with no matching issues leaves the
            // dictionary empty.
            IssueDictionary?.Clear();

            if (structureId == null)
            {
                GroupIssues(searchQuery);
                return;
            }

            _selectedStructureId = structureId;
            // The tree is looked up from the site when the building belongs to one, so structures
            // anywhere under the site can be found.
            var rootStructureId = _building.SiteStructureId ?? _building.StructureId;
            var structureTree = _structureService.GetStructureTree(rootStructureId, structureId: structureId.Value)
                               .FirstOrDefault();

            if (structureTree == null)
                return;

            List<IssueSummary> issues = FilterIssues(_issues, (StructureTreeNode)structureTree, searchQuery);
            string path = _structureService.GetStructurePath(structureId, " / ");

            // Set even when no issue matches, so the view still shows which structure was chosen.
            SelectedStructureLabel = path;

            if (!issues.Any())
                return;

            IssueDictionary.Add(new StructureKey(structureId, path), issues);
        }

        public List<StructureType> GetAllowedStructureTypesForSelector()
        {
            return StructureBusinessRules.GetStructureTypesThatCanHaveIssues();
        }

        public async Task<Issue> AddIssue(int? structureId)
        {
            try
            {
                // The building's structure record supplies the site and building ids stored on the
                // new issue.
                var building = _structureService.Get(_building.StructureId);
                var issue = new Issue
                {
                    SiteStructureId = building.SiteStructureId,
                    BuildingStructureId = building.BuildingStructureId,
                    StructureId = structureId ?? building.Id
                };
                await _issueService.Add(issue);
                return issue;
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to create an issue for Building or site with id {_building.StructureId} and  with StructureId {structureId}");
            }
        }

        #region Helpers

        /// <summary>
        /// Each node of the flattened building tree gets its own entry. An issue on a child
        /// structure is listed under that child and again under each ancestor node, since the
        /// ancestor's subtree includes it. Nodes with no matching issues get no entry.
        /// </summary>
        private void GroupIssues(string query = null)
        {
            _selectedStructureId = null;

            // The unfiltered view is labelled with the building's residence or address.
            SelectedStructureLabel = _building.Address.ResidenceOrAddress();

            foreach (var s in _structureService.GetBuildingTree(_building.StructureId).First().ToFlatList().Cast<StructureTreeNode>())
            {
                var issues = FilterIssues(_issues, s, query);

                if (!issues.Any())
                    continue;

                // Keys carry the node path with " / " separators; the path's site part depends on
                // whether the node has a SiteStructureId.
                IssueDictionary.Add(new StructureKey(s.Id, s.GetPath(" / ", true, false, s.SiteStructureId != null, false)), issues);
            }
        }

        /// <summary>
        /// An issue belongs to the node if its StructureId is in the subtree. An issue with no
        /// StructureId falls back to its BuildingStructureId, and with neither it falls back to its
        /// SiteStructureId. A null or whitespace query keeps every issue that passes this structure
        /// test.
        /// </summary>
        private List<IssueSummary> FilterIssues(List<IssueSummary> issues, StructureTreeNode structure, string query)
        {
            var ids = new List<int?>();
            GetChildrenIds(structure, ids);

            // Lowercased once here, so each field below is lowercased before the substring test,
            // making the match case-insensitive.
            query = query?.ToLower() ?? string.Empty;

            return issues.Where(i =>
                                {
                                    if (ids.Contains(i.StructureId) ||
                                        i.StructureId == null && ids.Contains(i.BuildingStructureId) ||
                                        i.StructureId == null && i.BuildingStructureId == null && ids.Contains(i.SiteStructureId) ||
                                        ids.Count == 0 && (i.StructureId == i.BuildingStructureId || i.StructureId == i.SiteStructureId))
                                    {
                                        if (!string.IsNullOrWhiteSpace(query))
                                        {
                                            // An issue is dropped only if the query is absent from
                                            // all of these: title, description, observation date
                                            // text, each action's translated type or instructions,
                                            // and the translated category. For example, the query
                                            // "roof" keeps an issue whose title is "Roof leak",
                                            // because "roof leak" contains "roof".
                                            if (!(i.Title?.ToLower().Contains(query) ?? false) &&
                                                !(i.Description?.ToLower().Contains(query) ?? false) &&
                                                !i.ObservationDate.ToString().ToLower().Contains(query) &&
                                                !i.Actions.Any(a => EnumTranslations.GetTranslation<ActionType>(a.Type)
                                                         .ToLower()
                                                         .Contains(query) || (a.Instructions?.ToLower().Contains(query) ?? false)) &&
                                                !EnumTranslations.GetTranslation<IssueCategoryType>(i.Category).ToLower()
                                                       .Contains(query))
                                                return false;
                                        }

                                        return true;
                                    }

                                    return false;
                                })
                        .ToList();
        }

        /// <summary>
        /// Depth-first walk that appends the node id and then each descendant's id, so the list
        /// covers the whole subtree.
        /// </summary>
        private void GetChildrenIds(TreeNode structure, List<int?> ids)
        {
            ids.Add(structure.Id);

            var children = structure?.Children;

            if (children != null && children.Count > 0)
                foreach (var child in children)
                    GetChildrenIds(child, ids);
        }

        #endregion Helpers
    }
}
