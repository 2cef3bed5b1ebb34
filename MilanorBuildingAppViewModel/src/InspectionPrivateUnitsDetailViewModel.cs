/*
 * Lists the private units under one parent structure for an inspection. Load loads the inspection
 * and the child structures, then builds only one kind of summary. Walkthroughs get contact details
 * for each unit, and other types get each unit's check points. The other list is cleared.
 * StructureId is the parent structure, and StructureType is always PrivateUnits.
 */
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.ViewModel
{
	public class InspectionPrivateUnitsDetailViewModel : InspectionCheckPointListBaseViewModel
	{
		readonly IMultimediumService _multimediumService;
		readonly IStructureContactService _structureContactService;
		readonly IInspectionService _inspectionService;

		/// <summary>
		/// Set by Load. The overrides dereference _inspection, so they are valid only after Load
		/// has fetched it.
		/// </summary>
		int _structureId;
		Inspection _inspection;

		public override int InspectionId => _inspection.Id.Value;
		public override int StructureId => _structureId;
		public override int RootStructureId => _inspection.RootStructureId;
		public override InspectionType InspectionType => _inspection.Type;
		public override StructureType StructureType => StructureType.PrivateUnits;

		public bool IsWalkthroughInspection => InspectionType == InspectionType.Walkthrough;

		/// <summary>
		/// Both lists start empty, so they can be read before Load and after a load that fails
		/// early.
		/// </summary>
		public List<WalkthroughInspectionPrivateUnitSummary> WalkthroughInspectionPrivateUnitSummaries { get; private set; } = new List<WalkthroughInspectionPrivateUnitSummary>();

		public List<AuditInspectionPrivateUnitSummary> AuditInspectionPrivateUnitSummaries { get; private set; } = new List<AuditInspectionPrivateUnitSummary>();

		public InspectionPrivateUnitsDetailViewModel(IStructureService structureService, IInspectionCheckPointService inspectionCheckPointService,
			IInspectionStructureService inspectionStructureService, IIssueService issueService, IMultimediumService multimediumService, IStructureContactService structureContactService,
			IInspectionService inspectionService, IErrorService errorService, IReadOnlyUserStoreService userStoreService)
			: base(structureService, inspectionCheckPointService, inspectionStructureService, issueService, inspectionService, errorService, userStoreService, multimediumService)
		{
			_multimediumService = multimediumService;
			_structureContactService = structureContactService;
			_inspectionService = inspectionService;
		}

		public override async Task Load(int inspectionId, int privateUnitsStructureId)
		{
			try
			{
				// Assigned before the background work, so StructureId holds the parent id even if
				// the service calls throw.
				_structureId = privateUnitsStructureId;
				Title = Localization.PrivateUnits;

				await Task.Run(() =>
				{
					List<Structure> residentialStructures = _structureService.ListByParent(privateUnitsStructureId);
					_inspection = _inspectionService.Get(inspectionId);

					// The chosen list is replaced and the other cleared, so after a successful
					// load at most one list has items.
					if (_inspection.Type == InspectionType.Walkthrough)
					{
						WalkthroughInspectionPrivateUnitSummaries = GetWalkthroughInspectionPrivateUnitSummaries(residentialStructures);
						AuditInspectionPrivateUnitSummaries.Clear();
					}
					else
					{
						AuditInspectionPrivateUnitSummaries = GetAuditInspectionPrivateUnitSummaries(residentialStructures);
						WalkthroughInspectionPrivateUnitSummaries.Clear();
					}
				});
			}
			catch (Exception ex)
			{
				HandleException(ex, $"Failed initialising Inspection InspectionPrivateUnitsDetailViewModel with structureId:'{privateUnitsStructureId}', inspectionId:'{inspectionId}'");
			}
		}

		List<WalkthroughInspectionPrivateUnitSummary> GetWalkthroughInspectionPrivateUnitSummaries(List<Structure> privateUnitStructures)
			=> privateUnitStructures.Select(CreateWalkthroughInspectionPrivateUnitSummary).ToList();

		/// <summary>
		/// Runs one check point query per unit and reads _inspection, which was assigned earlier in
		/// the same background block.
		/// </summary>
		List<AuditInspectionPrivateUnitSummary> GetAuditInspectionPrivateUnitSummaries(List<Structure> privateUnitStructures)
		{
			var summaries = new List<AuditInspectionPrivateUnitSummary>();
			foreach(Structure privateUnitStructure in privateUnitStructures)
				summaries.Add(new AuditInspectionPrivateUnitSummary
				{
					PrivateUnitStructure = privateUnitStructure,
					InspectionCheckPoints = InspectionCheckPointService.InspectionCheckPoints(_inspection.Id.Value, privateUnitStructure.Id.Value)
				});

			return summaries;
		}

		WalkthroughInspectionPrivateUnitSummary CreateWalkthroughInspectionPrivateUnitSummary(Structure privateUnitStructure)
		{
			// Only one contact per unit is shown. Without a contact, the name, telephone and
			// occupant type become empty strings and both dates become "...".
			FullStructureContact contact = GetContact(privateUnitStructure.Id.Value);
			var summary = new WalkthroughInspectionPrivateUnitSummary
			{
				PrivateUnitStructureId = privateUnitStructure.Id.Value,
				PrivateUnitLabel = privateUnitStructure.Label,
				ContactName = contact != null ? contact.Contact.FirstName + " " + contact.Contact.LastName : "",
				ContactTelephone = contact != null ? contact.Contact.Telephone : "",
				From = FormatDateTime(contact?.StructureContact?.From),
				To = FormatDateTime(contact?.StructureContact?.To),
				OccupantType = contact?.StructureContact?.Type != null ? EnumTranslations.GetTranslation(contact.StructureContact.Type.Value) : ""
			};

			return summary;
		}

		/// <summary>
		/// Returns null for a unit with no contacts. Otherwise it picks the contact that sorts
		/// first by Contact.CreatedBy, with ties kept in list order because OrderBy is stable.
		/// </summary>
		FullStructureContact GetContact(int privateUnitStructureId)
		{
			List<FullStructureContact> contacts = _structureContactService.ListByStructure(privateUnitStructureId);
			
			if (!contacts.Any())
				return null;

			return contacts.OrderBy(x => x.Contact.CreatedBy).First();
		}

		/// <summary>
		/// A missing date gives "...", for example a contact with no To date. Otherwise it gives
		/// the short date in the current culture.
		/// </summary>
		static string FormatDateTime(DateTime? dateTime)
		{
			if (!dateTime.HasValue)
				return "...";
			return dateTime?.ToShortDateString();
		}
	}
}
