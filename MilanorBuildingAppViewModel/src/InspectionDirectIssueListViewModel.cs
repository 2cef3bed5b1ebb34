/*
 * Lists the issues recorded directly on one structure during an inspection and lets the user add
 * new ones. Load remembers the inspection and structure ids plus the structure's building and site
 * ids. It then filters the structure's issues by inspection type into DirectIssues. AddIssue
 * reuses those stored ids and appends to DirectIssues, so it needs Load to have completed first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using Action = Milanor.Building.App.Model.Table.Maintenance.Action;

namespace Milanor.Building.App.ViewModel
{
    public class InspectionDirectIssueListViewModel : BaseViewModel
    {
        private readonly IIssueService _issueService;
        private readonly IStructureService _structureService;
        private readonly IInspectionService _inspectionService;

        private int _inspectionId;
        private int _structureId;
        private int? _buildingStructureId;
        private int? _siteStructureId;

        public Dictionary<ListItem<IssueCategoryType>, List<IssueSummary>> DirectIssueGroups { get; private set; }
        public List<IssueSummary> DirectIssues { get; private set; }

        public InspectionDirectIssueListViewModel(IIssueService issueService, IStructureService structureService,
            IInspectionService inspectionService, IErrorService errorService,
            IReadOnlyUserStoreService userStoreService) : base(errorService, userStoreService)
        {
            _issueService = issueService;
            _structureService = structureService;
            _inspectionService = inspectionService;
        }

        public async Task Load(int inspectionId, int structureId)
        {
            _inspectionId = inspectionId;
            _structureId = structureId;
            // The inspection is fetched on the calling thread before the worker starts, and the
            // filter lambda captures it.
            var inspection = _inspectionService.Get(inspectionId, false);
            await Task.Run(() =>
            {
                var structure = _structureService.Get(structureId);
                _buildingStructureId = structure.BuildingStructureId;
                _siteStructureId = structure.SiteStructureId;
                var issues = _issueService.List(inspectionId: inspectionId,
                    locationStructureId: structureId);

                // We should not show direct issues for checkpoints in private checklists
                DirectIssues = issues.Where(i =>
                    !(inspection.Type == InspectionType.Private && i.TemplateCheckPointId.HasValue &&
                      !i.TemplateChecklistNodeId.HasValue) &&
                    !(inspection.Type == InspectionType.Element && i.ElementStructureId.HasValue &&
                      i.Actions.Any()) &&
                    (inspection.Type == InspectionType.Private || inspection.Type == InspectionType.Element ||
                     !i.TemplateCheckPointId.HasValue && i.IncludedInReport)).ToList();
            });
        }

        public async Task<Issue> AddIssue()
        {
            // A new issue starts in the Other category, is included in the report and has an empty
            // action list. Its location comes from the ids stored by Load.
            var issue = new IssueSummary
            {
                Category = IssueCategoryType.Other,
                InspectionId = _inspectionId,
                StructureId = _structureId,
                SiteStructureId = _siteStructureId,
                BuildingStructureId = _buildingStructureId,
                Actions = new List<Action>(),
                IncludedInReport = true
            };
            // The issue is stored through the service before it is added to the local list, so if
            // Add throws, DirectIssues stays unchanged.
            await _issueService.Add(issue);
            DirectIssues.Add(issue);
            return issue;
        }

        /// <summary>
        /// The resource key is the enum name plus "Block", for example Other becomes "OtherBlock",
        /// looked up in the current UI culture.
        /// </summary>
        private static string GetLabelForIssueCategory(IssueCategoryType issueCategory)
        {
            return Localization.ResourceManager.GetString($"{issueCategory}Block", CultureInfo.CurrentUICulture);
        }
    }
}
