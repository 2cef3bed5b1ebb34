/*
 * Shared base for the checkpoint-list screens of an inspection. It holds the services that derived
 * classes use, writes single checkpoint fields, adds issues and looks up multimedia. Derived
 * classes supply RootStructureId and Load. The update methods run the service call on a background
 * task and throw the exception HandleException returns. AddIssue reads InspectionId and
 * RootStructureId, which come from the derived class, so it depends on Load having run.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.ViewModel
{
	public abstract class InspectionCheckPointListBaseViewModel : InspectionDetailViewModel
	{
		#region constructor

		protected InspectionCheckPointListBaseViewModel(IStructureService structureService, IInspectionCheckPointService inspectionCheckPointService, IInspectionStructureService inspectionStructureService, IIssueService issueService, IInspectionService inspectionService, IErrorService errorService, IReadOnlyUserStoreService userStoreService, IMultimediumService multimediumService) : base(errorService, userStoreService, inspectionStructureService, structureService)
		{
			InspectionCheckPointService = inspectionCheckPointService;
			IssueService = issueService;
			InspectionService = inspectionService;
			_multimediumService = multimediumService;
		}
		#endregion

		#region protected properties
		private readonly IMultimediumService _multimediumService;

		/// <summary>
		/// Protected so that derived Load implementations query checkpoints, issues and inspections
		/// through the same instances.
		/// </summary>
		protected readonly IInspectionCheckPointService InspectionCheckPointService;
		protected readonly IIssueService IssueService;
		protected readonly IInspectionService InspectionService;
		#endregion

		#region public methods


		public abstract int RootStructureId { get; }

		public abstract Task Load(int inspectionId, int privateUnitsStructureId);

		/// <summary>
		/// Only the value is passed to the service's Update, by name, and a null value is passed on
		/// as it is.
		/// </summary>
		public async Task UpdateCheckPointValue(CheckPointValue? value, int inspectionCheckPointId)
		{
			try
			{
				await Task.Run(() =>
				{
					InspectionCheckPointService.Update(inspectionCheckPointId, value: value);
				});
			}
			catch (Exception e)
			{
				throw HandleException(e, $"Failed updating inspectionCheckPoint value for id:'{inspectionCheckPointId}' with value:'{value}'");
			}
		}

		/// <summary>
		/// Passes null in the position the comment update uses, and passes the date by name.
		/// </summary>
		public async Task UpdateCheckPointDateTimeValue(DateTime? value, int inspectionCheckPointId)
		{
			try
			{
				await Task.Run(() =>
				{
					InspectionCheckPointService.Update(inspectionCheckPointId, null, dateTimeValue: value );
				});
			}
			catch (Exception e)
			{
				throw HandleException(e, $"Failed updating inspectionCheckPoint datetimevalue for id:'{inspectionCheckPointId}' with value:'{value}'");
			}
		}

		public async Task UpdateCheckPointComment(string comment, int inspectionCheckPointId)
		{
			try
			{
				await Task.Run(() =>
				{
					InspectionCheckPointService.Update(inspectionCheckPointId, comment);
				});
			}
			catch (Exception e)
			{
				throw HandleException(e, $"Failed updating inspectionCheckPoint comment for id:'{inspectionCheckPointId}' with comment:'{comment}'");
			}
		}

		/// <summary>
		/// Builds the issue from the checkpoint's ids and category, then takes the site and
		/// building ids from the root structure; that lookup runs on the calling thread. The issue
		/// is added to the checkpoint's Issues only after Add has finished, so a failed add leaves
		/// the list unchanged. The new issue is returned as an Issue.
		/// </summary>
		public async Task<Issue> AddIssue(InspectionCheckPointDetail inspectionCheckPoint)
		{
			try
			{
				var issue = new IssueSummary
				{
					InspectionId = InspectionId,
					InspectionCheckPointId = inspectionCheckPoint.InspectionCheckPointId,
					TemplateCheckPointId = inspectionCheckPoint.TemplateCheckPointId,
					StructureId = inspectionCheckPoint.StructureId,
					TemplateChecklistNodeId = inspectionCheckPoint.TemplateChecklistNodeId,
					Category = inspectionCheckPoint.CategoryType
				};
				var rootStructure = _structureService.Get(RootStructureId);
				issue.SiteStructureId = rootStructure.SiteStructureId;
				issue.BuildingStructureId = rootStructure.BuildingStructureId;
				await IssueService.Add(issue);
				inspectionCheckPoint.Issues.Add(issue);
				return issue;
			}
			catch (Exception e)
			{
				throw HandleException(e, $"Failed adding issue starting from inspectionCheckPoint with id:'{inspectionCheckPoint?.InspectionCheckPointId}'");
			}
		}

		/// <summary>
		/// Neither lookup runs on a background task or goes through HandleException, so errors
		/// reach the caller as thrown.
		/// </summary>
		public string GetServerUrlForMultimedium(Multimedium multimedium)
		{
			return _multimediumService.GetUrlOnServer(multimedium);
		}

		public List<Multimedium> GetElementIssueMultimedia(int issueId)
		{
			return _multimediumService.ListByIssue(issueId);
		}


		#endregion
	}
}
