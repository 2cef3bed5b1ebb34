using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.DAL
{
	internal class InspectionCheckPointService : BaseService, IInspectionCheckPointService
	{
		readonly IIssueService _issueService;

		public InspectionCheckPointService(IBuildingDatabase database, IIssueService issueService, IErrorService errorService) : base(database, errorService)
		{
			_issueService = issueService;
		}

		/// <summary>
        /// Gets all the inspectioncheckpoints from a inspection which:
        /// - has not been deleted
        /// </summary>
        /// <param name="inspectionId">The id of the inspection</param>
        /// <param name="structureId">Filter based on structure, (Optional)</param>
        public List<InspectionCheckPointDetail> InspectionCheckPoints(int inspectionId, int? structureId = null)
		{
			try
			{
				var sql = @"
					select 
						icp.Id InspectionCheckPointId,
						icp.Value,
						icp.DateTimeValue,
						icp.Comment,
						icp.Mandatory,
						icp.TemplateCheckPointId,
						icp.StructureId,
                        icp.TemplateChecklistNodeId,
						icp.InspectionId,
						template.Label,
						template.CategoryType,
						template.ValueType as TemplateValueType,
						checklistCheckPoint.Comment as TemplateChecklistNodeCheckPointComment,
						coalesce(multimediumCounter.Count,0) as MultimediaCount,
						icp.'Index'
					from InspectionCheckPoint icp
					join TemplateCheckPoint template on icp.TemplateCheckPointId = template.Id
					left join TemplateChecklistNodeCheckPoint checklistCheckPoint on
						icp.TemplateChecklistNodeId = checklistCheckPoint.TemplateChecklistNodeId 
						and icp.TemplateCheckPointId = checklistCheckPoint.TemplateCheckPointId
						and checklistCheckPoint.IsDeleted = 0
					left join (
						select count(*) Count,InspectionCheckPointId 
						from InspectionCheckPointMultimedium 
						where IsDeleted=0 
						group by InspectionCheckPointId
					) multimediumCounter on icp.Id = multimediumCounter.InspectionCheckPointId
					where
						icp.InspectionId = ?1 and
						(?2 is null or icp.StructureId = ?2) and
						icp.IsDeleted = 0
					order by template.CategoryType desc, icp.'Index' -- Order by category, then by index
				";
				// The SQL orders by category type descending, then by the checkpoint's Index; the
				// issue distribution below keeps that order, since it only adds to each item's
				// Issues list.
				var inspectionCheckPoints = Database.Query<InspectionCheckPointDetail>(sql, inspectionId, structureId).ToList();
				
				// fast lookup of each checkpoint
				var inspectionCheckPointMap = inspectionCheckPoints.ToDictionary(i => i.InspectionCheckPointId, i => i);

				// Get Issues for each checkpoint
				var issues = _issueService.List(inspectionId: inspectionId, locationStructureId: structureId);

				// Since each InspectionCheckPointDetail has an List of Issues, we need to distribute back, so all issues are discplayed at their corresponding 
				// InspectionCheckPoint
				var noMatchingCheckPointIssues = new List<Issue>();
				foreach(var issue in issues)
				{
					// if issue has a checkpoint
					if(issue.InspectionCheckPointId.HasValue && inspectionCheckPointMap.ContainsKey(issue.InspectionCheckPointId.Value))
					{
						// Add to the respective checkpoint, using the inspectionCheckPointMap-Dictionary
						inspectionCheckPointMap[issue.InspectionCheckPointId.Value].Issues.Add(issue);
					}
					// issue does'nt have a checkpoint (cover issue),or hash a checkpoint, that cannot be found in inspectionCheckPointMap
					else
					{
						// Search for containing checkpoints by comparing checkpointId and checklistnodeId
						var containingCheckPoint = inspectionCheckPoints.FirstOrDefault(icp => 
							icp.TemplateCheckPointId == issue.TemplateCheckPointId && icp.TemplateChecklistNodeId == issue.TemplateChecklistNodeId);
						
						// found containing checkpoint, add issue to this checkpoint
						if(containingCheckPoint != null)
						{
							containingCheckPoint.Issues.Add(issue);
						}
						else
						{
							// Issues collected here are not attached to any checkpoint and are not
							// returned, so they do not appear in the result.
							noMatchingCheckPointIssues.Add(issue);
						}
					}
				}
					
				return inspectionCheckPoints;
			}
			catch(Exception exception)
			{
				throw HandleException(exception, $"Error receiving list of InspectionCheckpoints for inspectionid:'{inspectionId}' and structureId:'{structureId}'");
			}
		}

		public void Update(int inspectionCheckPointId, CheckPointValue? value, DateTime? dateTimeValue = null)
		{
			try
			{
				// The value and the date value are both overwritten, so passing only a value
				// clears any stored DateTimeValue to null.
				var icp = Database.Get<InspectionCheckPoint>(inspectionCheckPointId);
				icp.Value = value;
				icp.DateTimeValue = dateTimeValue;
				Database.Update(icp);
			}
			catch(Exception exception)
			{
				throw HandleException(exception, $"Error updating value of InspectionCheckpoint for inspectionCheckPointId:'{inspectionCheckPointId}' with value:'{value}', datetimevalue:'{dateTimeValue}'");
			}
		}

		public void Update(int inspectionCheckPointId, string comment)
		{
			try
			{
				var icp = Database.Get<InspectionCheckPoint>(inspectionCheckPointId);
				icp.Comment = comment;
				Database.Update(icp);
			}
			catch(Exception exception)
			{
				throw HandleException(exception, $"Error updating comment of InspectionCheckpoint for inspectionCheckPointId:'{inspectionCheckPointId}' with comment:'{comment}'");
			}
		}
	}
}
