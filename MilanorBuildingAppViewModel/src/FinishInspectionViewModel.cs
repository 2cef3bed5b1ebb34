/*
 * Prepares and completes the final step of an inspection. Load fetches the inspection, the
 * executor's contact, the signatures and the issues on a worker thread, decides whether an issues
 * appendix can be offered, and builds a text summary. Finish, UpdateComment and
 * ClearSignatureForContact act on what Load stored, so it must run first. Failures are passed to
 * HandleException with the inspection id, and what it returns is thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.ViewModel
{
	public class FinishInspectionViewModel : BaseViewModel
	{
		private readonly IInspectionService _inspectionService;
		private readonly IContactService _contactService;
		private readonly IIssueService _issueService;
		private readonly IInspectionSignatureService _inspectionSignatureService;
		private readonly IInspectionLogService _inspectionLogService;

		public Inspection Inspection { get; private set; }
		public Contact Inspector { get; private set; }
		public List<InspectionSignatureDetail> Signatures { get; private set; }
		public string Summary { get; private set; }
		/// <summary>
		/// Set by Load; Finish combines it with the caller's choice using AND.
		/// </summary>
		public bool CanIncludeAppendix { get; private set; }

		public FinishInspectionViewModel(IInspectionService inspectionService, IInspectionSignatureService inspectionSignatureService
		  , IContactService contactService, IIssueService issueService, IErrorService errorService, IReadOnlyUserStoreService userStoreService, IInspectionLogService inspectionLogService) : base(errorService, userStoreService)
		{
			_inspectionService = inspectionService;
			_contactService = contactService;
			_issueService = issueService;
			_inspectionSignatureService = inspectionSignatureService;
			_inspectionLogService = inspectionLogService;
		}

		public async Task Load(int inspectionId)
		{
			try
			{
				await Task.Run(() =>
				{
					Inspection = _inspectionService.Get(inspectionId, false);
					Inspector = _contactService.GetByLoginId(Inspection.ExecutorLoginId.Value);
					Signatures = this._inspectionSignatureService.SignaturesByInspection(inspectionId);

					var issues = _issueService.List(Inspection.RootStructureId, inspectionId, true, null, null);

					// The appendix is offered only for inspections that are not power-meter type
					// and that have at least one issue not included in the report. Three issues
					// that are all included give false.
					CanIncludeAppendix = (Inspection.Type != InspectionType.PowerMeter && issues.Any(i => !i.IncludedInReport));
				});

				// GetInspectionSummary is awaited after the worker task, inside the same try, so
				// its failures are wrapped too.
				Summary = await GetInspectionSummary(Inspection);
			}
			catch (Exception ex)
			{
				throw HandleException(ex, $"Failed Loading inspection with id:'{inspectionId}'");
			}
		}

		/// <summary>
		/// The inspector is the only contact passed. If the inspector has no email, the current
		/// login's username is written into Email first, or null when there is no login. The
		/// appendix is requested only when CanIncludeAppendix and the argument are both true.
		/// </summary>
		public async Task Finish(bool includeIssuesAppendix)
		{
			try
			{
				var contacts = new List<Contact> { Inspector };

				if (string.IsNullOrEmpty(Inspector.Email))
				{
					Inspector.Email = this.CurrentLogin?.Username;
				}

				await _inspectionService.Finish(this.Inspection.Id.Value, contacts,  this.CanIncludeAppendix && includeIssuesAppendix);
				// Logged only after Finish succeeds, with a null location.
				await this._inspectionLogService.SaveUserLocation(Inspection.Id.Value, null, InspectionLogType.InspectionStarted, InspectionLogActionType.Finished);
			}
			catch (Exception ex)
			{
				throw HandleException(ex, $"Failed to finish inspection with id:'{Inspection?.Id}'");
			}
		}

		public async Task UpdateComment(string comment)
		{
			try
			{
				await Task.Run(() =>
				{
					// The comment is set on the loaded object before the update, so the in-memory
					// copy changes even if the update throws.
					Inspection.Comment = comment;
					_inspectionService.Update(Inspection);
				});
			}
			catch (Exception ex)
			{
				throw HandleException(ex, $"Failed updating inspection comment for id:'{Inspection?.Id}' with comment:'{comment}'");
			}
		}

		public void ClearSignatureForContact(int contactId)
		{
			try
			{
				// First throws when no signature belongs to the contact, and that error is
				// wrapped. The Signatures list is not changed after the delete.
				var contact = Signatures.First(c => c.Contact.Id == contactId);
				_inspectionSignatureService.Delete(contact.InspectionSignature.Id.Value);
			}
			catch (Exception ex)
			{
                throw HandleException(ex, $"Failed clearing signature for contact'{contactId}' and inspectionid:'{Inspection?.Id}'");
            }
		}

		/// <summary>
		/// For power meters the summary is the start time plus one "read/total" line per meter
		/// type; a type with 4 of 6 meters read shows "4/6". For other inspections it is the start
		/// time, a checkpoint line, then the new and total issue counts.
		/// </summary>
		private async Task<string> GetInspectionSummary(Inspection inspection)
		{
			var summary = string.Empty;
			if (inspection.Type == InspectionType.PowerMeter)
			{
				var meters = await _inspectionService.GetInspectionMetersSummary(inspection.Id.Value);
				summary = $"{Localization.StartedOn}: {inspection.StartedOn}\n";
				foreach (var meter in meters)
				{
					summary += $"{EnumTranslations.GetTranslation(meter.MeterType)}: " +
							  $"{meter.MetersOfTypeWithReadingCount}/{meter.AllMetersOfTypeCount}" +
							  "\n";
				}
			}
			else
			{
				await Task.Run(() =>
				{
					var checkPoints = _inspectionService.GetInspectionCheckPointsSummary(inspection.Id.Value);
					var issues = _issueService.List(null, inspection.Id.Value, true);

					// New issues are the ones whose InspectionId is this inspection. With 5 issues
					// listed and 2 of them raised here, the summary shows 2 new and 5 total.
					var newIssuesCount = issues.Count(i => i.InspectionId == inspection.Id.Value);
					var totalIssuesCount = issues.Count;

					summary = $"{Localization.StartedOn}: {inspection.StartedOn}\n";
					// The checkpoint line is left out when AllCheckPointsCount is zero.
					if (checkPoints.AllCheckPointsCount > 0)
					{
						summary += $"{Localization.InspectionCheckPoints}: " +
									 $"{checkPoints.SelectedCheckPointsCount}/{checkPoints.AllCheckPointsCount} " +
									  $"({checkPoints.MandatoryCheckPointsCount} {Localization.Mandatory.ToLower()}) \n";
					}

					summary += $"{Localization.NewIssues}: {newIssuesCount}" +
								 $"\n{Localization.TotalIssues}: {totalIssuesCount}";
				});
			}
			return summary;
		}
	}
}
