/*
 * Stores and queries building issues in SQLite through the shared `Database` connection and turns
 * failures into errors via `HandleException`. `Add` and `Update` fill in derived fields (site and
 * building from the location structure, creator, modifier, observation date, title) before
 * writing, and record an `IssueLog` row on creation and on each status change. `Delete` removes
 * the issue's logs, the issue itself, its action links and its media; an action is deleted
 * outright only when this issue is its sole live link. The listing methods build on `ListQuery`,
 * which already ends in a WHERE clause, by appending " AND ..." conditions. They then attach each
 * summary's actions from the action service and sort by observation date.
 */
using SQLite;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Lib;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Common.Enums;

namespace Milanor.Building.App.DAL
{
	internal class IssueService : BaseService, IIssueService
	{
		/// <summary>
		/// Used by `Delete` to remove actions left with no other issue, and by the listing methods
		/// to load each summary's actions.
		/// </summary>
		private readonly IActionService _actionService;
		private readonly IMultimediumService _multimediumService;
		/// <summary>
		/// Returns non-deleted issues with the labels of their location structure, element
		/// structure and template checkpoint, joined with LEFT JOIN so missing references give null
		/// labels. `ConcattedActionTypes` is a comma-joined list of the types of non-deleted
		/// actions linked through non-deleted `IssueAction` rows. The trailing `WHERE
		/// issue.IsDeleted = 0` lets callers append further filters that start with " AND ".
		/// </summary>
		private static readonly string ListQuery = $@"
			SELECT
				issue.*,
				elementStructure.Label as ElementLabel,
				locationStructure.Label as StructureLabel,
				checkpointTemplate.Label as CheckpointLabel,
				(
					SELECT group_concat(action.Type)
					FROM {typeof(Model.Table.Maintenance.Action).GetSqlTableName()} action
					JOIN {typeof(Model.Table.Maintenance.IssueAction).GetSqlTableName()} issueAction on action.Id = issueAction.ActionId
					WHERE
						issueAction.IssueId = issue.Id AND
						issueAction.IsDeleted = 0 AND
						action.IsDeleted = 0
				) as ConcattedActionTypes
			FROM {typeof(Model.Table.Issue).GetSqlTableName()} issue
			LEFT JOIN {typeof(Model.Table.Structure).GetSqlTableName()} locationStructure on issue.StructureId = locationStructure.Id
			LEFT JOIN {typeof(Model.Table.Structure).GetSqlTableName()} elementStructure on issue.ElementStructureId = elementStructure.Id
			LEFT JOIN {typeof(Model.Table.Template.CheckPoint).GetSqlTableName()} checkPointTemplate on issue.TemplateCheckpointId = checkPointTemplate.Id
			WHERE
				issue.IsDeleted = 0
		";

		/// <summary>
		/// Takes one positional argument, `?1`, the issue id, and returns type and urgency of its
		/// live actions, leaving out cancelled ones.
		/// </summary>
		private static readonly string ActionsQuery =
			$@"
            SELECT action.Type, action.Urgency
                    FROM {typeof(Model.Table.Maintenance.Action).GetSqlTableName()} action
                    JOIN {typeof(Model.Table.Maintenance.IssueAction).GetSqlTableName()} issueAction on action.Id = issueAction.ActionId
                    WHERE
                        issueAction.IssueId = ?1 AND
                        issueAction.IsDeleted = 0 AND
                        action.IsDeleted = 0 AND
                        action.Status != '{ActionStatusType.Cancelled}'
            ";
		
		public IssueService(IBuildingDatabase database, IErrorService errorService, IActionService actionService, IMultimediumService multimediumService) : base(database, errorService)
		{
			_actionService = actionService;
			_multimediumService = multimediumService;
		}


		/// <summary>
		/// Adds a new Issue to the database
		/// </summary>
		public async Task Add(Model.Table.Issue issue)
		{
			try
			{
				//If Structure Id is set then we copy Site and Building from there.
				if (issue.StructureId.HasValue && (!issue.BuildingStructureId.HasValue || !issue.SiteStructureId.HasValue))
				{
					// Only runs when a location is given and site or building is missing; both are
					// then overwritten from the structure row, even if one of them was already
					// set.
					var structure = await Task.Run(() => Database.Get<Model.Table.Structure>(issue.StructureId.Value));
					issue.BuildingStructureId = structure.BuildingStructureId;
					issue.SiteStructureId = structure.SiteStructureId;
				}

				if (!issue.CreatedBy.HasValue)
				{
					issue.CreatedBy = Database.CurrentLoginId;
				}

				// A `Ticks` value of zero means the date was never assigned (default `DateTime`),
				// so the current local time is used.
				if (issue.ObservationDate.Ticks == 0)
				{
					issue.ObservationDate = DateTime.Now;
				}

				// Validation comes after the structure lookup so that an issue given only a
				// `StructureId` can still pass.
				if (!issue.BuildingStructureId.HasValue && !issue.SiteStructureId.HasValue)
				{
					throw new MilanorBuildingException("Error adding issue to the database, Issue.BuildingStructureId Or Issue.SiteStructureId is required", errorType: ErrorType.InvalidArgument);
				}

				MakeIssueTitleBackwardsCompatible(issue);

				await Database.InsertAsync(issue).ConfigureAwait(false);

				// Relies on `InsertAsync` having filled `issue.Id`, because the log row needs the
				// new id.
				await AddIssueLog(issue.Id.Value, issue.Status);
			}
			catch (Exception exception)
			{
				throw HandleException(exception, "Error adding issue'");
			}
		}

		/// <summary>
		/// Updates an existing Issue
		/// </summary>
		public async Task Update(Model.Table.Issue issue, string comment = null)
		{
			try
			{
				Model.Table.Issue dbIssue = null;

				await Task.Run(() =>
				{
					//If Structure Id is set then we copy Site and Building from there.
					if (issue.StructureId.HasValue)
					{
						// In this method ElementStructureId defaults to StructureId whenever a
						// location is set and no element is chosen.
						if (!issue.ElementStructureId.HasValue)
							issue.ElementStructureId = issue.StructureId;
						if (!issue.BuildingStructureId.HasValue || !issue.SiteStructureId.HasValue) //they might be being changed
						{
							var structure = Database.Get<Model.Table.Structure>(issue.StructureId.Value);
							issue.BuildingStructureId = structure.BuildingStructureId;
							issue.SiteStructureId = structure.SiteStructureId;
						}
					}

					// `ModifiedBy` is stamped only for issues already known to the server or
					// already carrying a modifier; a purely local, never-modified issue keeps it
					// null.
					if (issue.ExistsOnServer || issue.ModifiedBy.HasValue)
					{
						issue.ModifiedBy = Database.CurrentLoginId;
					}

					if (!issue.BuildingStructureId.HasValue && !issue.SiteStructureId.HasValue)
					{
						throw new MilanorBuildingException($"Error updating issue, Issue.BuildingStructureId Or Issue.SiteStructureId is required, issueId:'{issue?.Id}'", errorType: ErrorType.InvalidArgument);
					}

					//Check the exiting status in the database. We won't allow updates to resolved issues
					dbIssue = Database.Get<Model.Table.Issue>(issue.Id.Value);
					if (dbIssue.Status == IssueStatus.Resolved)
					{
						throw new MilanorBuildingException($"Error updating issue, Can't update a resolved Issue issueId:'{issue?.Id}'");
					}
				}).ConfigureAwait(false);


				//Add IssueLog entry if required
				if (dbIssue.Status != issue.Status)
				{
					await AddIssueLog(issue.Id.Value, issue.Status, comment).ConfigureAwait(false);
				}

				MakeIssueTitleBackwardsCompatible(issue);

				await Task.Run(() => Database.Update(issue));
			}
			catch (Exception exception)
			{
				throw HandleException(exception, $"Error updating issue, with Id:'{issue?.Id}'");
			}
		}

		/// <summary>
		/// Fills an empty title from the description, cut to 100 characters. For example, a
		/// 250-character description gives its first 100 characters, a 40-character one is copied
		/// whole, and a null description leaves the title null.
		/// </summary>
		private void MakeIssueTitleBackwardsCompatible(Issue issue)
		{
			if (!string.IsNullOrEmpty(issue.Title)) return;
			
			issue.Title = issue?.Description?.Length > 100 ? issue.Description.Substring(0, 100) : issue.Description;

		}

		/// <summary>
		/// Deletes an existing issue
		/// </summary>
		/// <param name="issueId">The Id of the issue to delete</param>
		public async Task Delete(int issueId)
		{
			try
			{
				// Log rows are deleted first, one at a time by id.
				var issueLogs = Database.Table<IssueLog>()
					.Where(e => e.IssueId == issueId)
					.ToList();

				foreach (var issueLog in issueLogs)
				{
					await Database.DeleteAsync<IssueLog>(issueLog.Id.Value);
				}

				await Database.DeleteAsync<Model.Table.Issue>(issueId);

				// Collects the action ids linked to this issue through live links. The issue's own
				// links are still present at this point, so the count below includes them.
				List<Guid> relatedActionIds =
					Database.Table<IssueAction>().Where(ia => ia.IssueId == issueId && ia.ActionId != null && ia.IsDeleted == false)
						.Select(ia => ia.ActionId.Value).ToList();

				foreach (var relatedActionId in relatedActionIds)
				{
					var relatedIssueIds = Database.Table<IssueAction>().Where(ia => ia.ActionId == relatedActionId && ia.IsDeleted == false).ToList().Select(ia => ia.IssueId).ToList();
					// A count of 1 means this issue is the action's only live link, so the whole
					// action goes through the action service. With two or more, only this issue's
					// link rows are removed and the action stays for the other issues.
					if (relatedIssueIds.Count == 1)
					{
						await _actionService.Delete(relatedActionId);
					}
					else
					{
						var issueActions = Database.Table<IssueAction>().Where(ia => ia.IssueId == issueId && ia.ActionId == relatedActionId && ia.IsDeleted == false).ToList();
						foreach (var issueAction in issueActions)
						{
							await Database.DeleteAsync<IssueAction>(issueAction.Id.Value);
						}
					}
				}


				_multimediumService.DeleteAllFor<Model.Table.Issue>(issueId);

			}
			catch (Exception exception)
			{
				throw HandleException(exception, $"Error deleting issue with Id:'{issueId}'");
			}
		}

		/// <summary>
		/// At least one of inspection, location, root structure or action must be given; an element
		/// id alone is rejected. Resolved issues are dropped unless `includeResolvedIssues` is set,
		/// and Closed issues unless `includeCancelledIssues` is set. Cancelled-status issues are
		/// always excluded from the base query.
		/// </summary>
		public List<IssueSummary> List(int? rootStructureId = null, int? inspectionId = null, bool includeRelatedInspectionIssues = true, int? locationStructureId = null, int? elementStructureId = null, Guid? actionId = null, bool includeResolvedIssues = false, bool includeCancelledIssues = false)
		{
			try
			{
				if (!inspectionId.HasValue && !locationStructureId.HasValue && !rootStructureId.HasValue && !actionId.HasValue)
				{
					throw new MilanorBuildingException("List of issues requires a value for either inspectionId or structureId or actionId");
				}

				List<string> whereConditions = new List<string>();
				// Arguments are appended in the same order as their `?` placeholders in
				// `whereConditions`, because SQLite binds unnumbered `?` by position.
				List<object> queryArgs = new List<object>();
				if (inspectionId.HasValue)
				{
					queryArgs.Add(inspectionId);
					whereConditions.Add("issue.InspectionId = ?");
				}

				if (locationStructureId.HasValue)
				{
					queryArgs.Add(locationStructureId);
					whereConditions.Add("issue.StructureId = ?");
				}

				if (rootStructureId.HasValue)
				{
					// The root id is added twice because its condition has two placeholders,
					// matching either building or site.
					queryArgs.Add(rootStructureId);
					queryArgs.Add(rootStructureId);
					whereConditions.Add("(issue.BuildingStructureId = ? OR issue.SiteStructureId = ?)");
				}

				if (elementStructureId.HasValue)
				{
					queryArgs.Add(elementStructureId);
					whereConditions.Add("issue.ElementStructureId = ?");
				}

				if (actionId.HasValue)
				{
					// The matching issue ids are written into the SQL text as a comma-joined list
					// of integers rather than bound as arguments.
					var issueIdsForAction = Database.Table<IssueAction>().Where(ia => ia.IsDeleted == false && ia.ActionId == actionId).Select(ia => ia.IssueId).ToList();
					whereConditions.Add("issue.Id in (" + string.Join(",", issueIdsForAction) + ")");
				}

				whereConditions.Add($"issue.Status != '{Milanor.Building.Common.Enums.IssueStatus.Cancelled}'");

				string query = ListQuery + " AND " + string.Join(" AND ", whereConditions);

				var summaries =  Database.Query<IssueSummary>(query, queryArgs.ToArray()).ToList();

				// The base query matched only issues created in this inspection, while the loaders
				// below exclude that inspection's own issues, so the two sets do not overlap.
				if (inspectionId.HasValue)
				{
					var inspection = Database.Get<Inspection>(inspectionId.Value);
					if (includeRelatedInspectionIssues)
					{
						summaries.AddRange(LoadRelatedInspectionIssues(inspection, locationStructureId, elementStructureId));
					}
					else
					{
						summaries.AddRange(LoadIncludedInspectionIssues(inspection, locationStructureId, elementStructureId));
					}

					//Load the list of InspectionIssue for this inspection - to determine which of the summaries should have the IncludedInReport flag set
					var inspectionIssues = Database.Table<InspectionIssue>().Where(ii => ii.InspectionId == inspectionId && ii.IsDeleted == false).ToList();
					// Inspect-type inspections show checkpoint labels and hide element labels;
					// other types do the reverse.
					var isInspectInspection = inspection.Type == InspectionType.Inspect;

					//Adjust the element /checkpoint label in the set of issues summaries based on inspection type, 
					summaries = summaries.Select(i =>
					{
						i.ElementLabel = isInspectInspection ? null : i.ElementLabel;
						i.CheckpointLabel = isInspectInspection ? i.CheckpointLabel : null;
						// An issue counts as included in the report if this inspection created it
						// or if an `InspectionIssue` link to this inspection exists.
						i.IncludedInReport = i.InspectionId == inspectionId ||
						                     inspectionIssues.Any(ii => ii.IssueId == i.Id.Value);
						return i;
					}).ToList();
				}

				//Remove Resolved Issues if needed
				if (!includeResolvedIssues)
					summaries.RemoveAll(i => i.Status == IssueStatus.Resolved);

				if (!includeCancelledIssues)
					summaries.RemoveAll(i => i.Status == IssueStatus.Closed);

				foreach (var summary in summaries)
				{
					if (summary.Id.HasValue)
						summary.Actions = _actionService.ListByIssue(summary.Id.Value).OrderByDescending(e => e.Urgency).ToList();
				}

				var result = summaries.OrderBy(i => i.ObservationDate).ToList();
			
				return result;
			}
			catch (Exception exception)
			{
				throw HandleException(exception, $"Error retrieving list of issues");
			}
		}

		/// <summary>
		/// Narrows the related issues to those explicitly linked to this inspection through
		/// non-deleted `InspectionIssue` rows.
		/// </summary>
		private List<IssueSummary> LoadIncludedInspectionIssues(IInspection inspection, int? locationStructureId = null, int? elementStructureId = null)
		{
			//Load the list of InspectionIssue for this inspection
			var inspectionIssues = Database.Table<InspectionIssue>().Where(ii => ii.InspectionId == inspection.Id && ii.IsDeleted == false).ToList();

			//add the relatedInspection issues to the summaries list
			return LoadRelatedInspectionIssues(inspection, locationStructureId, elementStructureId)
				.Where(i => inspectionIssues.Any(ii => ii.IssueId == i.Id.Value))
				.ToList();
		}

		/// <summary>
		/// Finds issues from the same site or building that this inspection did not create and that
		/// were not resolved before it began. The positional arguments are `?1` = inspection id,
		/// `?2` = root structure, `?3` = location, `?4` = element and `?5` = start date. Null
		/// location or element arguments disable those filters.
		/// </summary>
		private List<IssueSummary> LoadRelatedInspectionIssues(IInspection inspection, int? locationStructureId = null, int? elementStructureId = null)
		{
			//fetch related issues from other relatedinspections
			DateTime fromDate = inspection.StartedOn ?? inspection.ScheduledOn ?? DateTime.Now.AddDays(-1);
			var rootStructureId = inspection.RootStructureId;

			string query = ListQuery + @" 
                AND (issue.InspectionId is null OR issue.InspectionId <> ?1) 
                AND (issue.BuildingStructureId = ?2 OR issue.SiteStructureId = ?2) 
                AND (?4 is null OR issue.ElementStructureId = ?4) 
                AND (issue.ResolvedOn is null OR issue.ResolvedOn > ?5) 
			";

			// When the requested location is the root itself, issues with no location are included
			// as well. For example, a location equal to the building id also returns unassigned
			// issues of that building.
			if (locationStructureId == rootStructureId)
			{
				query += " AND (issue.StructureId = ?3 OR issue.StructureId IS NULL)";
			}
			else
			{
				query += " AND (?3 is null OR issue.StructureId = ?3)";
			}

			var summaries =
				Database.Query<IssueSummary>(query, inspection.Id, rootStructureId, locationStructureId, elementStructureId,
					fromDate);
			return summaries.ToList();
		}

		public Model.Table.Issue Get(int issueId)
		{
			try
			{
				return Database.Get<Model.Table.Issue>(issueId);
			}
			catch (Exception exception)
			{
				throw HandleException(exception, $"Error retrieving issue with id:'{issueId}'");
			}
		}


		/// <summary>
		/// Returns distinct labels of non-deleted observation templates whose structure equals
		/// either the given structure or the given element structure. The checkpoint, category and
		/// issue type must match exactly, and the enums are compared as nullable ints.
		/// </summary>
		public List<string> GetIssueObservationValues(IssueCategoryType categoryType, IssueType? issueType, int? templateCheckPointId, int? templateStructureId, int? templateElementStructureId)
		{
			return Database.Table<Model.Table.Template.IssueObservation>()
				.Where(e => !e.IsDeleted
				       && (templateStructureId != null && e.TemplateStructureId == templateStructureId
				           || templateElementStructureId != null &&
				           e.TemplateStructureId == templateElementStructureId)
				       && (e.TemplateCheckPointId == templateCheckPointId)
				       && ((int?) e.IssueCategory == (int?) categoryType)
				       && ((int?) e.IssueType == (int?) issueType)
				)
				.OrderBy(e => e.TemplateCheckPointId)
				.ThenBy(e => e.TemplateStructureId)
				.ThenBy(e => e.IssueCategory)
				.ThenBy(e => e.IssueType)
				.ThenBy(e => e.Index)
				.Select(e => e.Label)
				.Distinct()
				.ToList();
		}

		private async Task AddIssueLog(int issueId, IssueStatus issueStatus, string comment = null)
		{
			try
			{
				await Database.InsertAsync(new IssueLog
				{
					IssueId = issueId,
					Status = issueStatus,
					Comment = comment,
					Created = DateTime.Now
				}).ConfigureAwait(false);
			}
			catch (Exception exception)
			{
				HandleException(exception, $"Error adding IssueLog for issue with Id '{issueId}' and status '{issueStatus}'");
			}
		}

		/// <summary>
		/// Returns issues in the building that have no location structure, with their actions
		/// attached. Unlike `List`, it applies no status filter beyond the base query.
		/// </summary>
		public List<IssueSummary> ListOfUnassignedIssues(int buildingStructureId)
		{
			try
			{
				List<string> whereConditions = new List<string>();
				List<object> queryArgs = new List<object>();

				queryArgs.Add(buildingStructureId);
				whereConditions.Add("issue.BuildingStructureId = ?");


				whereConditions.Add("issue.StructureId IS NULL");
				
				string query = ListQuery + " AND " + string.Join(" AND ", whereConditions);

				var summaries = Database.Query<IssueSummary>(query, queryArgs.ToArray()).ToList();

				foreach (var summary in summaries)
				{
					if (summary.Id.HasValue)
						summary.Actions = _actionService.ListByIssue(summary.Id.Value).OrderByDescending(e => e.Urgency).ToList();
				}

				var result = summaries.OrderBy(i => i.ObservationDate).ToList();

				return result;
			}
			catch (Exception exception)
			{
				throw HandleException(exception, $"Error retrieving list of issues");
			}
		}

		public async Task IncludeInReport(int inspectionId, int issueId, bool includeInReport)
		{
			try
			{
				var issue = Get(issueId);
				// An issue created in this inspection is always counted as included by `List`, so
				// toggling it is refused.
				if (issue.InspectionId == inspectionId)
					throw new MilanorBuildingException("The issue was created in this inspection, cannot include or exclude");


				var inspectionIssue = await GetInspectionIssue(inspectionId, issueId);

				// Inserts a link only when none exists and deletes one only when it exists, so
				// repeating a call with the same flag changes nothing.
				if (includeInReport && inspectionIssue == null)
				{
					await Database.InsertAsync(new InspectionIssue()
					{
						IssueId = issueId,
						InspectionId = inspectionId
					}, false);


				}
				else if (!includeInReport && inspectionIssue != null)
				{
					await Database.DeleteAsync<InspectionIssue>((int)inspectionIssue.Id);
				}
			}
			catch (Exception e)
			{
				throw HandleException(e, $"Failed to include/exclude issue in inspection, issueId: '{issueId}', inspectionId: '{inspectionId}', include: '{includeInReport}'");
			}
		}

		public async Task<InspectionIssue> GetInspectionIssue(int inspectionId, int issueId)
		{
			try
			{

				InspectionIssue inspectionIssue = null;
				await Task.Run(() =>
				{
					// `SingleOrDefault` returns null when no live link exists and throws if more
					// than one does. That exception is then wrapped by `HandleException`.
					inspectionIssue = this.Database.Table<InspectionIssue>().SingleOrDefault(i => i.InspectionId == inspectionId && i.IssueId == issueId && !i.IsDeleted);
				});

				return inspectionIssue;
			}
			catch (Exception e)
			{
				throw HandleException(e, $"Failed to get InspectionIssue, issueId: '{issueId}', inspectionId: '{inspectionId}'");
			}
		}

	}
}
