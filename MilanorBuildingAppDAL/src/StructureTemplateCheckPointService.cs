/*
 * Reads and writes the links between structures and template check points through the shared
 * database from BaseService, and builds the editable check point list for one structure and
 * inspection type. The add, update, get and delete methods pass entities or ids straight to the
 * database. Only the list query adds filtering, joins and ordering, and only it reports failures
 * through the error service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.DAL
{
	internal class StructureTemplateCheckPointService : BaseService, IStructureTemplateCheckPointService
	{
		public StructureTemplateCheckPointService(IBuildingDatabase database, IErrorService errorService) : base(database, errorService)
		{
		}

		/// <summary>
		/// The id is used as the StructureTemplateCheckPoint key. The edit list exposes that same
		/// Id as CheckPointInspectionTypeId, so an item's value can be passed here.
		/// </summary>
		public void Delete(int checkPointInspectionTypeId)
		{
			Database.Delete<StructureTemplateCheckPoint>(checkPointInspectionTypeId);
		}

		public async Task Add(StructureTemplateCheckPoint structureTemplateCheckPoint)
		{
			await Database.InsertAsync(structureTemplateCheckPoint, false);
		}

		public void Update(StructureTemplateCheckPoint structureTemplateCheckPoint)
		{
			Database.Update(structureTemplateCheckPoint, false);
		}

		public List<StructureTemplateCheckPoint> ListForStructure(int structureId)
		{
			// Matches on StructureId only, so rows come back whatever their IsDeleted flag, unlike
			// the edit list query.
			return Database.Table<StructureTemplateCheckPoint>().Where(c => c.StructureId == structureId).ToList();
		}

		public List<EditStructureCheckpointItem> StructureCheckPointList(int structureId, InspectionType inspectionType)
		{
			try
			{
				// Inner joins keep only undeleted links for the structure whose template check
				// point is active, undeleted and enabled for the same inspection type. ?1 binds
				// structureId and ?2 binds the enum's name as text. Rows sort by CategoryType from
				// highest down, then by index; check points with no TemplateCheckPointStructure
				// row count as index 9999 and so follow indexed ones, with ties broken by Id
				// descending.
				var list = Database.Query<EditStructureCheckpointItem>(@"select distinct
				                                              --templatecheckpoint
				                                              tcp.Id as 'TemplateCheckPointId',
				                                              tcp.Label as 'TemplateLabel',
				                                              tcp.ValueType as 'ValueType',
				                                              tcp.CategoryType as 'IssueCategory',
				                                              --checkpointinspectiontype
				                                              case when sit.Id is not null then 1 else 0 end as 'Visible',
				                                              case when sit.Id is not null then sit.Mandatory else 0 end as 'Mandatory',
				                                              sit.Id as 'CheckPointInspectionTypeId',
				                                              --structure
				                                              s.Id as 'StructureId'
			                                              from Structure s 
			                                              join StructureTemplateCheckPoint sit on s.Id = sit.StructureId and sit.IsDeleted=0
			                                              join TemplateCheckPoint tcp on tcp.Id = sit.TemplateCheckPointId
			                                              join TemplateCheckPointInspectionType tcpit on tcp.Id = tcpit.TemplateCheckPointId and tcpit.InspectionType = sit.InspectionType
			                                              left join TemplateCheckPointStructure tcps on tcps.TemplateCheckPointId = tcp.Id
			                                              where
				                                              tcp.Active = 1 and
				                                              s.Id = ?1 and
				                                              tcpit.InspectionType = ?2 and
				                                              tcp.IsDeleted = 0 and
				                                              tcpit.IsDeleted = 0 and
				                                              s.IsDeleted = 0
			                                              Order by tcp.CategoryType desc, IFNULL (tcps.'Index', 9999), tcp.Id desc -- Order by category, then by index, then by id", structureId, inspectionType.ToString()).ToList();
				return list;
			}
			catch (System.Exception e)
			{
				// Any failure is wrapped by HandleException with the structure id and inspection
				// type in the message, and the returned exception is thrown.
				throw HandleException(e, $"Failed retrieving StructureCheckPointList for structureId:'{structureId}' and inspectionType:'{inspectionType}'");
			}
		}

		public StructureTemplateCheckPoint Get(int id)
		{
			return Database.Get<StructureTemplateCheckPoint>(id, false);
		}
	}
}
