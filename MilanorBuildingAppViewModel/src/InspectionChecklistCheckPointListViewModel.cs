/*
 * Loads a checklist inspection's checkpoints, grouped by template checklist node, for a checkpoint
 * list screen. Load reads the inspection and its root structure, and narrows the checkpoints to
 * one unit when the inspection targets a private or common unit. It then fetches the template
 * checklist and groups and sorts the checkpoints. The override properties read _inspection or
 * _building, so they need Load to have run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.DAL.Template;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.ViewModel
{
	public class InspectionChecklistCheckPointListViewModel : InspectionCheckPointListBaseViewModel
	{
		#region constructor

		public InspectionChecklistCheckPointListViewModel(IInspectionService inspectionService, ITemplateChecklistService templateChecklistService, IInspectionStructureService inspectionStructureService, IStructureService structureService, IInspectionCheckPointService inspectionCheckPointService, IIssueService issueService, IErrorService errorService, IMultimediumService multimediumService, IReadOnlyUserStoreService userStoreService) : base(structureService, inspectionCheckPointService, inspectionStructureService, issueService, inspectionService, errorService, userStoreService, multimediumService)
		{
			_templateChecklistService = templateChecklistService;
			_inspectionService = inspectionService;
		}

		private readonly IInspectionService _inspectionService;
		private readonly ITemplateChecklistService _templateChecklistService;
		#endregion

		#region properties

		private Inspection _inspection;
		private Structure _building;

		public Dictionary<int, List<InspectionCheckPointDetail>> GroupedCheckpoints { get; private set; }

		public TemplateChecklistNodeDetail TemplateChecklist { get; private set; }
		#endregion

		#region overrides

		public override int InspectionId => _inspection.Id.Value;

		/// <summary>
		/// The root structure serves as both StructureId and RootStructureId, even when the
		/// checkpoints are narrowed to a unit.
		/// </summary>
		public override int StructureId => _building.Id.Value;

		public override int RootStructureId => _building.Id.Value;
		public override InspectionType InspectionType => _inspection.Type;
		public override StructureType StructureType => _building.Type;
		#endregion

		#region public methods

		public override async Task Load(int inspectionId, int privateUnitsStructureId)
		{
			try
			{
				await Task.Run(() =>
				{
					// Must come first, because InspectionId, used below, reads _inspection.
					_inspection = _inspectionService.Get(inspectionId);
					_building = _structureService.Get(_inspection.RootStructureId);
					var focusedStructureIdOrNull = default(int?);
					if (_inspection.StructureId != null)
					{
						var focusedStructure = _structureService.Get(_inspection.StructureId.Value);
						// Only private and common units narrow the list. A structure of any other
						// type, or no StructureId at all, gives all of the inspection's
						// checkpoints.
						focusedStructureIdOrNull =
							focusedStructure.Type == StructureType.PrivateUnit
							|| focusedStructure.Type == StructureType.CommonUnit
								? focusedStructure.Id
								: default(int?);
					}
					var inspectionCheckPoints =
						focusedStructureIdOrNull == null
							? InspectionCheckPointService.InspectionCheckPoints(InspectionId)
							: InspectionCheckPointService.InspectionCheckPoints(InspectionId, focusedStructureIdOrNull);
					// The inspection must have a template checklist node id, since Value throws
					// otherwise.
					TemplateChecklist = _templateChecklistService.Get(_inspection.TemplateChecklistNodeId.Value);
					// A quick audit's checkpoints taken from the structures have no checklist node:
					// they are listed under the checklist itself, before its sections.
					GroupedCheckpoints = inspectionCheckPoints
						.ToLookup(c => c.TemplateChecklistNodeId ?? TemplateChecklist.Id.Value)
						.ToDictionary(e => e.Key, e => e.OrderBy(c => c.Index).ToList());
					Title = _building.Label;
				});
			}
			catch (Exception e)
			{
				throw HandleException(e, $"Failed loading InspectionQuickAuditCheckPointListViewModel inspectionId:'{inspectionId}', and structureId:'{privateUnitsStructureId}'");
			}
		}

		#endregion

	}
}
