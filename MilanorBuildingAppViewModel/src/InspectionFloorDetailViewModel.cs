/*
 * Loads and edits one floor's view of an inspection. Load fetches the inspection, its building
 * summary, the previous inspection detail, the structure and its saved comment on a background
 * thread, then calls LoadIssues, which groups that structure's issues by category. Save writes
 * Comment back through the comment service. Load must finish before LoadIssues, Save or the
 * overridden id properties are used, because they read _inspection and _structure and only Load
 * sets those fields.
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
    public class InspectionFloorDetailViewModel : InspectionDetailViewModel
    {
        private readonly IIssueService _issueService;
        private readonly IInspectionService _inspectionService;
        private readonly IBuildingService _buildingService;
        private readonly IStructureInspectionCommentService _structureInspectionCommentService;

        private Structure _structure;
        /// <summary>
        /// Holds one entry for every IssueCategoryType value, including categories with no issues,
        /// whose lists are then empty.
        /// </summary>
        private Dictionary<IssueCategoryType, List<IssueSummary>> _issueGroups;
        private Inspection _inspection;

        public BuildingSummary Building { get; private set; }
        public InspectionDetail PreviousInspectionDetail { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// These overrides dereference _inspection, _structure and their nullable Ids, so they only
        /// work after Load has set the fields.
        /// </summary>
        public override int InspectionId => _inspection.Id.Value;
        public override int StructureId => _structure.Id.Value;
        public override InspectionType InspectionType => _inspection.Type;
        public override StructureType StructureType => _structure.Type;

        public InspectionFloorDetailViewModel(IStructureService structureService, IIssueService issueService,
                                              IInspectionService inspectionService, IBuildingService buildingService,
                                              IInspectionStructureService inspectionStructureService,
                                              IStructureInspectionCommentService structureInspectionCommentService,
                                              IErrorService errorService, IReadOnlyUserStoreService userStoreService)
            : base(errorService, userStoreService, inspectionStructureService, structureService)
        {
            _issueService = issueService;
            _inspectionService = inspectionService;
            _buildingService = buildingService;
            _structureInspectionCommentService = structureInspectionCommentService;
        }

        public async Task Load(int inspectionId, int structureId)
        {
            await Task.Run(() =>
            {
                _inspection = _inspectionService.Get(inspectionId);
                Building = _buildingService.Get(_inspection.RootStructureId);
                PreviousInspectionDetail = _inspectionService.GetPreviousInspectionDetail(_inspection.RootStructureId);
                _structure = _structureService.Get(structureId);
                Comment = _structureInspectionCommentService.GetComment(inspectionId, structureId);
                Title = _structure.Label;
            });

            // Awaited after the block above so that InspectionId and _structure are already set
            // when issues are listed.
            await LoadIssues();
        }

        public async Task LoadIssues()
        {
            await Task.Run(() =>
            {
                var inspectionIssues = _issueService.List(inspectionId: InspectionId, locationStructureId: _structure.Id.Value);
                // A new dictionary is assigned rather than the old one cleared, so each call
                // replaces the previous grouping as a whole.
                _issueGroups = new Dictionary<IssueCategoryType, List<IssueSummary>>();
                foreach (IssueCategoryType category in Enum.GetValues(typeof(IssueCategoryType)).Cast<IssueCategoryType>())
                {
                    // Each issue lands in the list for its own category. For example, issues in
                    // categories A, A and B give lists of 2 and 1, and an empty list for every
                    // other category.
                    _issueGroups.Add(category, inspectionIssues.Where(i => i.Category == category).ToList());
                }
            });
        }

        public async Task Save()
        {
            await _structureInspectionCommentService.Update(InspectionId, _structure.Id.Value, Comment);
        }
    }
}
