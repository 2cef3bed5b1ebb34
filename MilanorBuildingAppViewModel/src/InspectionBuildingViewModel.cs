/*
 * Loads one building inspection with its building, contacts, previous inspection detail and
 * issues, and saves the inspection back. Load fetches everything on a background task, keying each
 * lookup on the inspection's root structure, and derives the title and the contact permissions. It
 * then calls LoadIssues, which groups the inspection's issues by category. Save reads the
 * inspection again and writes the in-memory copy only when the stored one is not deleted, closed
 * or validated. The overridden id and type properties read Inspection, so they need Load to have
 * run.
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
using Milanor.Building.Common.Model;

namespace Milanor.Building.App.ViewModel
{
	public class InspectionBuildingViewModel : InspectionDetailViewModel
	{

        #region constructor

        public InspectionBuildingViewModel(IInspectionService inspectionService, IBuildingService buildingService, IStructureContactService structureContactService, IInspectionStructureService inspectionStructureService, IIssueService issueService, IErrorService errorService, IReadOnlyUserStoreService userStoreService, IStructureService structureService) : base(errorService, userStoreService, inspectionStructureService, structureService)
		{
		    _inspectionService = inspectionService;
		    _buildingService = buildingService;
		    _structureContactService = structureContactService;
			_issueService = issueService;
		}
		#endregion

		#region properties
		public Inspection Inspection { get; private set; }

		public BuildingSummary Building { get; private set; }

		public List<FullStructureContact> StructureContacts { get; set; }

		public InspectionDetail PreviousInspectionDetail { get; set; }

		public bool CanViewContacts { get; private set; }
		public bool CanEditContacts { get; private set; }

		public Dictionary<IssueCategoryType, List<IssueSummary>> IssueGroups { get; private set; }

		public override int InspectionId => Inspection.Id.Value;
		public override int StructureId => Inspection.RootStructureId;

		public override InspectionType InspectionType => Inspection.Type;
		public override StructureType StructureType => StructureType.Building;

		/// <summary>
		/// False only for quick audits.
		/// </summary>
		public bool ShowInspectionType {
			get { return InspectionType != InspectionType.QuickAudit; }
		}
		#endregion

		#region public methods

        /// <summary>
        /// The inspection is fetched first because every other lookup uses its RootStructureId.
        /// Contact permissions are checked against the building's site structure when it has one,
        /// and against its own structure id otherwise. LoadIssues runs after the first task has
        /// finished because it reads Inspection, and its errors are caught here with the rest.
        /// </summary>
        public async Task Load(int inspectionId)
		{
			try
			{
				await Task.Run(() =>
				{
					Inspection = _inspectionService.Get(inspectionId);
					Building =  _buildingService.Get(Inspection.RootStructureId);
					StructureContacts = _structureContactService.ListByStructure(Inspection.RootStructureId);
					PreviousInspectionDetail = _inspectionService.GetPreviousInspectionDetail(Inspection.RootStructureId);
					Title = Building.Address.ResidenceOrAddress();
					CanViewContacts = CurrentLogin.CheckPermission(Milanor.Building.Common.Enums.Permission.ViewContacts, Building?.SiteStructureId ?? Building?.StructureId);
				    CanEditContacts = CurrentLogin.CheckPermission(Milanor.Building.Common.Enums.Permission.EditContacts, Building?.SiteStructureId ?? Building?.StructureId);
				});
				await LoadIssues();
				
			}
			catch (Exception e)
			{
				throw HandleException(e, $"Failed loading InspectionDetails with inspectionId:'{inspectionId}'");
			}
        }

        public async Task LoadIssues()
        {
            await Task.Run(() =>
            {
                // Issues are listed for the inspection's own structure when that is set, and
                // otherwise for its root structure.
                var issues = _issueService.List(null, Inspection.Id.Value, true, Inspection.StructureId ?? Inspection.RootStructureId);
                // Every category gets an entry, including empty lists, so callers can index by any
                // category. If all issues belong to one category, the dictionary still holds every
                // category, with the others mapped to empty lists.
                IssueGroups = new Dictionary<IssueCategoryType, List<IssueSummary>>();
                foreach (IssueCategoryType category in Enum.GetValues(typeof(IssueCategoryType)).Cast<IssueCategoryType>())
                {
                    IssueGroups.Add(category, issues.Where(i => i.Category == category).ToList());
                }
            });
        }

        /// <summary>
        /// Does nothing until Load has filled Inspection, Building and StructureContacts. The
        /// inspection is read again from the service, and the update is skipped without an error
        /// when the stored copy is deleted or its flow status is Closed or Validated.
        /// </summary>
        public async Task Save()
		{
			try
			{
                if (Inspection != null && Building != null && StructureContacts != null)
                {
                    await Task.Run(() =>
                    {
                        var serverInspection = _inspectionService.Get(Inspection.Id.Value, true);
                        if (serverInspection.IsDeleted)
                            return;
                        if(serverInspection.FlowStatus == 
                            InspectionFlowStatus.Closed || 
                            serverInspection.FlowStatus == InspectionFlowStatus.Validated)
                            return;

						_inspectionService.Update(Inspection);
					});
                }
			}
			catch (Exception e)
			{
				throw HandleException(e, $"Failed saving InspectionDetails with inspectionId:'{Inspection?.Id}'");
			}
		}

        #endregion

        #region private properties
        private readonly IInspectionService _inspectionService;
        private readonly IBuildingService _buildingService;
        private readonly IStructureContactService _structureContactService;
        private readonly IIssueService _issueService;
        #endregion
    }
}
