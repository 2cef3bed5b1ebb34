/*
 * Stores and reads building structures, a parent-linked tree of sites, buildings, floors, units
 * and other types, through the Database and HandleException inherited from BaseService. Writes
 * trim labels and fill in a missing sibling Index, and CreateFromTemplate builds whole subtrees
 * from templates recursively. The tree readers load the rows in one query, link StructureTreeNode
 * objects in memory and sort each child list by type rank, then Index. Deletion is soft: a
 * recursive CTE copies the subtree into the temporary table TempRecursiveStructure, and UPDATE
 * statements then flag the related rows; the summary script counts through the same temp table.
 * Both scripts are split on ';' and run one statement at a time, so the table is created before
 * the statements that read it, and no statement may contain a semicolon of its own.
 */
using AutoMapper;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Helpers;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
	/// <summary>
	/// Implements IStructureService; every database call goes through the Database property of
	/// BaseService, and caught exceptions are rethrown as whatever HandleException returns.
	/// </summary>
	internal class StructureService : BaseService, IStructureService
	{
		#region Const Queries
		/// <summary>
		/// Numbered parameters: ?1 is the new Index, ?2 the Id and ?3 the client timestamp, which
		/// matches the argument order in UpdateOrderOfStructures. IsModified=1 marks the row as
		/// changed locally, and rows already flagged deleted are left alone.
		/// </summary>
		private const string ReOrderQuery = @"
			UPDATE Structure 
			Set 
				'Index' = ?1,
				ClientModifiedOn=?3,
				IsModified=1 
			WHERE
				Id = ?2 AND
				IsDeleted=0
		";

		/// <summary>
		/// Three statements after splitting: drop the temp table, rebuild it with the subtree, then
		/// count. The recursion does not descend into children whose Type is in the {0} list, so
		/// element types and everything below them are left out. The root row is taken even if it
		/// is flagged deleted. Each Summary branch fills one column and leaves the rest null; SUM
		/// skips nulls, so the final row holds one total per column, and Multimedia adds four
		/// branches. In the issue multimedia branch, count(s.Id) counts only media whose issue lies
		/// in the subtree, because left-joined rows outside it have a null s.Id.
		/// </summary>
		private const string DeleteStructureSummaryQuery = @"
			Drop Table IF exists TempRecursiveStructure;
			Create Temporary Table TempRecursiveStructure AS
				WITH RECURSIVE RecursiveStructure(ParentStructureId,Id) AS 
				(
					SELECT root.ParentStructureId,root.Id FROM Structure root where root.Id = ?
    
					UNION ALL
    
					SELECT child.ParentStructureId,child.Id
					FROM Structure child
					JOIN RecursiveStructure parent on child.ParentStructureId = parent.Id
					WHERE child.IsDeleted = 0 AND child.Type NOT IN ({0})
				  LIMIT 1000000
			  )
			select * from RecursiveStructure;

			with Summary as (
				select 
					'Structures' as Title,
					count(*) as 'Structures',
					null as 'Inspections',
					null as 'Issues',
					null as 'InspectionCheckPoints',
					null as 'StructureContacts',
					null as 'Multimedia'
				from TempRecursiveStructure
				UNION ALL
    
				select 
					'Inspections' as Title,
					null as 'Structures',
					count(*) as 'Inspections',
					null as 'Issues',
					null as 'InspectionCheckPoints',
					null as 'StructureContacts',
					null as 'Multimedia'
				from Inspection i
				join TempRecursiveStructure s on i.RootStructureId = s.Id
				where i.IsDeleted = 0
    
				UNION ALL
        
				select 
					'Issues' as Title,
					null as 'Structures',
					null as 'Inspections',
					count(*) as 'Issues',
					null as 'InspectionCheckPoints',
					null as 'StructureContacts',
					null as 'Multimedia'
				from Issue i
				join TempRecursiveStructure s on i.StructureId = s.Id
				where i.IsDeleted = 0
    
				UNION ALL
    
				select
					'InspectionCheckPoints' as Title,
					null as 'Structures',
					null as 'Inspections',
					null as 'Issues',
					count(*) as 'InspectionCheckPoints',
					null as 'StructureContacts',
					null as 'Multimedia'
				from InspectionCheckPoint icp
				join TempRecursiveStructure s on icp.StructureId = s.Id
				where 
					icp.IsDeleted = 0 AND 
					(icp.Value is not null or icp.DateTimeValue is not null)
        
				UNION ALL
    
				select     
					'StructureContacts' as Title,
					null as 'Structures',
					null as 'Inspections',
					null as 'Issues',
					null as 'InspectionCheckPoints',
					count(*) as 'StructureContacts',
					null as 'Multimedia'
				from StructureContact sc
				join TempRecursiveStructure s on sc.StructureId = s.Id
				where 
					sc.IsDeleted = 0
        
				UNION ALL
    
				--Structure Multimedia
				select 
					'StructureMultimedia' as Title,
					null as 'Structures',
					null as 'Inspections',
					null as 'Issues',
					null as 'InspectionCheckPoints',
					null as 'StructureContacts',
					count(*) as 'Multimedia'
				from StructureMultimedium sm
				join TempRecursiveStructure s on sm.StructureId = s.Id
				where 
					sm.IsDeleted = 0
    
				UNION ALL
    
				--StructureContact Multimedia
				select 
					'StructureContactMultimedia' as Title,
					null as 'Structures',
					null as 'Inspections',
					null as 'Issues',
					null as 'InspectionCheckPoints',
					null as 'StructureContacts',
					count(*) as 'Multimedia'
				from StructureContactMultimedium scm
				join StructureContact sc on scm.StructureContactId = sc.Id
				join TempRecursiveStructure s on sc.StructureId = s.Id
				where 
					sc.IsDeleted = 0 and scm.IsDeleted = 0
        
				UNION ALL
    
				--StructureCheckPoint Multimedia
				select 
					'StructureCheckPointMultimedia' as Title,
					null as 'Structures',
					null as 'Inspections',
					null as 'Issues',
					null as 'InspectionCheckPoints',
					null as 'StructureContacts',
					count(*) as 'Multimedia'
				from InspectionCheckPointMultimedium icpm
				join InspectionCheckPoint icp on icpm.InspectionCheckPointId = icp.Id
				join TempRecursiveStructure s on icp.StructureId = s.Id
				where 
					icp.IsDeleted = 0 and icpm.IsDeleted = 0
        
				UNION ALL
    
				--Issue Multimedia
				select 
					'IssueMultimedia' as Title,
					null as 'Structures',
					null as 'Inspections',
					null as 'Issues',
					null as 'InspectionCheckPoints',
					null as 'StructureContacts',
					count(s.Id) as 'Multimedia'
				from IssueMultimedium im
				left join Issue i on im.IssueId = i.Id
				left join TempRecursiveStructure s on i.StructureId = s.Id
				where 
					i.IsDeleted = 0 and im.IsDeleted = 0
			)
			--select * from SUmmary
			select
				sum(Structures) as 'Structures',
				sum(Inspections) as 'Inspections',
				sum(Issues) as 'Issues',
				sum(InspectionCheckPoints) as 'InspectionCheckPoints',
				sum(StructureContacts) as 'StructureContacts',
				sum(Multimedia) as 'Multimedia' 
			from Summary
		";

		/// <summary>
		/// Builds the same temp table but without the element-type filter, so the whole non-deleted
		/// subtree is covered. Every statement sets IsDeleted, IsModified, ClientModifiedOn (?2)
		/// and ModifiedBy (?3). TempRecursiveStructure is a snapshot, so flagging the Structure
		/// rows midway does not hide the subtree from later statements. Child lookups through a
		/// parent table do not filter on the parent's IsDeleted, so they still find rows after the
		/// parent is flagged. Issues linked only through ElementStructureId are kept and unlinked,
		/// and meters outside the subtree only lose their location or apartment link.
		/// </summary>
		private const string DeleteStructureQuery = @"
			Drop Table IF exists TempRecursiveStructure;
			Create Temporary Table TempRecursiveStructure AS
				WITH RECURSIVE RecursiveStructure(ParentStructureId,Id) AS 
				(
					SELECT root.ParentStructureId,root.Id FROM Structure root where root.Id = ?1
    
					UNION ALL
    
					SELECT child.ParentStructureId,child.Id
					FROM Structure child
					JOIN RecursiveStructure parent on child.ParentStructureId = parent.Id
					WHERE child.IsDeleted = 0
				  LIMIT 1000000
			  )
			select * from RecursiveStructure;

			--Delete related addresses
			Update Address set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where Id in (
				select s.AddressId 
				from Structure s 
				join TempRecursiveStructure on s.Id = TempRecursiveStructure.Id
				where s.AddressId is not null);

			--Delete related StructureTemplateCheckPoint
			Update StructureTemplateCheckPoint set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and StructureId in (select Id from TempRecursiveStructure);

			--Delete related Inspections
			Update Inspection set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and RootStructureId in (select Id from TempRecursiveStructure);

			--Delete related InspectionCheckPoint
			Update InspectionCheckPoint set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and StructureId in (select Id from TempRecursiveStructure);

			--Delete related InspectionCheckPointMultimedium
			Update InspectionCheckPointMultimedium set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and InspectionCheckPointId in (
				select icp.Id
				from InspectionCheckPoint icp
				join TempRecursiveStructure s on icp.StructureId = s.Id
			);

			--Delete related InspectionCheckPointMultimedium
			Update Multimedium set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and Id in (
				select icpm.MultimediumId
				from InspectionCheckPointMultimedium icpm 
				join InspectionCheckPoint icp on icpm.InspectionCheckPointId = icp.Id
				join TempRecursiveStructure s on icp.StructureId = s.Id
			);

			--Delete related InspectionDocuments
			Update InspectionDocument set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and InspectionId in (
				select i.Id
				from Inspection i
				join TempRecursiveStructure s on i.RootStructureId = s.Id
			);

			--Delete related InspectionDocumentEmails
			Update InspectionDocumentEmail set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and InspectionDocumentId in (
				select id.Id
				from InspectionDocument id
				join Inspection i on id.InspectionId = i.Id
				join TempRecursiveStructure s on i.RootStructureId = s.Id
			);

			--Delete related InspectionSignatures
			Update InspectionSignature set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and InspectionId in (
				select i.Id
				from Inspection i
				join TempRecursiveStructure s on i.RootStructureId = s.Id
			);

			--Delete related Issues
			Update Issue set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where 
				IsDeleted = 0 and 
				(StructureId in (select Id from TempRecursiveStructure) OR BuildingStructureId in (select Id from TempRecursiveStructure) OR SiteStructureId in (select Id from TempRecursiveStructure));
            
            --Unlink related Issues that use this Structure as Element
			Update Issue set ElementStructureId = NULL, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where 
				IsDeleted = 0 and 
				(ElementStructureId in (select Id from TempRecursiveStructure));

			--Delete related IssueMultimediums
			Update IssueMultimedium set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and IssueId in (
				select i.Id
				from Issue i
				join TempRecursiveStructure s on (i.StructureId = s.Id or i.BuildingStructureId = s.Id or i.SiteStructureId = s.Id)
			);

			--Delete related Multimedium by IssueMultimedium
			Update Multimedium set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and Id in (
				select im.MultimediumId
				from IssueMultimedium im
				join Issue i on im.IssueId = i.Id
				join TempRecursiveStructure s on (i.StructureId = s.Id or i.BuildingStructureId = s.Id or i.SiteStructureId = s.Id)
			);

			--Meters
			Update Meter set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and BuildingStructureId in (select Id from TempRecursiveStructure);

			--Remove meter link to location if location is removed
			Update Meter set LocationStructureId = null, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and LocationStructureId in (select Id from TempRecursiveStructure);
			--Remove meter link to apartment if apartment is removed
			Update Meter set ApartmentStructureId = null, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and ApartmentStructureId in (select Id from TempRecursiveStructure);

			--meterreading
			Update MeterReading set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and MeterId in (
				select m.Id
				from Meter m
				join TempRecursiveStructure s on m.BuildingStructureId = s.Id
			);

			--meterreading multimedium
			Update MeterReadingMultimedium set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and MeterReadingId in (
				select mr.Id
				from MeterReading mr
				join Meter m on mr.MeterId = m.Id
				join TempRecursiveStructure s on m.BuildingStructureId = s.Id
			);
			Update Multimedium set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and Id in (
				select mrm.MultimediumId
				from MeterReadingMultimedium mrm
				join MeterReading mr on mrm.MeterReadingId = mr.Id
				join Meter m on mr.MeterId = m.Id
				join TempRecursiveStructure s on m.BuildingStructureId = s.Id
			);

			--Structure
			Update Structure set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and Id in (select Id from TempRecursiveStructure s);

			--StructureContacts
			Update StructureContact set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and StructureId in (select Id from TempRecursiveStructure s);

			Update StructureContactMultimedium set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and StructureContactId in (
				select sc.Id
				from StructureContact sc
				join TempRecursiveStructure s on sc.StructureId = s.Id
			);
			Update Multimedium set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and Id in (
				select scm.MultimediumId
				from StructureContactMultimedium scm
				join StructureContact sc on scm.StructureContactId = sc.Id
				join TempRecursiveStructure s on sc.StructureId = s.Id
			);

			--StructureInspectionComments
			Update StructureInspectionComment set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and StructureId in (select Id from TempRecursiveStructure s);

			--Characteristics
			Update StructureCharacteristic set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and StructureId in (select Id from TempRecursiveStructure s);

			Update StructureMultimedium set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and StructureId in (select Id from TempRecursiveStructure s);

			Update Multimedium set IsDeleted = 1, ClientModifiedOn = ?2, ModifiedBy = ?3, IsModified = 1
			where IsDeleted = 0 and Id in (
				select sm.MultimediumId
				from StructureMultimedium sm
				join TempRecursiveStructure s on sm.StructureId = s.Id
			);

			Drop Table IF exists TempRecursiveStructure;
		";
		#endregion Const Queries

		/// <summary>
		/// Collaborators set once in the constructor: check point rows for CreateFromTemplate,
		/// finished marks for the tree builders, and the copy logic behind Duplicate.
		/// </summary>
		private readonly IStructureTemplateCheckPointService _structureTemplateCheckPointService;
		private readonly IInspectionStructureService _inspectionStructureService;
		private readonly IAddressService _addressService;
		private readonly IStructureCopyService _structureCopyService;

		public StructureService(
			IStructureTemplateCheckPointService structureTemplateCheckPointService,
			IInspectionStructureService inspectionStructureService,
			IAddressService addressService,
			IStructureCopyService structureCopyService,
			IBuildingDatabase database,
			IErrorService errorService) : base(database, errorService)
		{
			_structureTemplateCheckPointService = structureTemplateCheckPointService;
			_inspectionStructureService = inspectionStructureService;
			_addressService = addressService;
			_structureCopyService = structureCopyService;
		}

		/// <summary>
		/// Primary-key lookup with no IsDeleted filter, so rows flagged deleted are returned too.
		/// </summary>
		public Structure Get(int structureId)
		{
			return Database.Get<Structure>(structureId);
		}

		public async Task Add(Structure structure)
		{
			// Only structures without an Id can be inserted; one that already has an Id throws
			// before anything is written.
			if (structure.Id.HasValue)
				throw new MilanorBuildingException("Cannot insert when id is not null");

			// Labels are stored trimmed, and a null label stays null; Update does the same.
			structure.Label = structure.Label?.Trim();
			// The DefaultNotSetIndex marker places the new structure last among its siblings. With
			// three non-deleted siblings, normally at indexes 0 to 2, it gets Index 3. A structure
			// with no parent gets 0, and an explicit index is kept as given.
			if (structure.Index == Structure.DefaultNotSetIndex)
			{
				if (structure.ParentStructureId != null)
				{
					var siblingStructures = ListByParent(structure.ParentStructureId.Value);
					structure.Index = siblingStructures.Count();
				}
				else
				{
					structure.Index = 0;
				}
			}
			// CreateFromTemplate reads structure.Id.Value right after this call, so it depends on
			// the insert filling in the new Id.
			await Database.InsertAsync<Structure>(structure);
		}

		public void Update(Structure structure)
		{
			// Update needs an existing Id, the mirror of the check in Add.
			if (!structure.Id.HasValue)
				throw new MilanorBuildingException("Cannot update when id is null");

			structure.Label = structure.Label?.Trim();
			Database.Update<Structure>(structure);
		}

		/// <summary>
		/// Without a copy count, the single-argument CopyStructure overload is used. Any failure is
		/// wrapped by HandleException and thrown; with a null count the message shows an empty
		/// number.
		/// </summary>
		public async Task Duplicate(int structureId, int? numberOfCopies)
		{
			try
			{
				if (numberOfCopies != null)
				{
					await _structureCopyService.CopyStructure(structureId, numberOfCopies.Value);
				}
				else
				{
					await _structureCopyService.CopyStructure(structureId);
				}
			}
			catch (Exception ex)
			{
				throw HandleException(ex, $"Failed creating {numberOfCopies} copies of structure with id {structureId}");
			}
		}

		/// <summary>
		/// Counts Flat and Rent structures anywhere below the parent, recursing into every
		/// non-deleted child whatever its type, with one query per visited node. Example: a
		/// building with one floor holding two flats, one of which has a Rent child, gives 3. The
		/// parent itself is not counted.
		/// </summary>
		public int GetChildStructuresNumber(int parentStructureId)
		{
			int counter = 0;
			var q = Database.Table<Structure>().Where(str => str.ParentStructureId == parentStructureId && str.IsDeleted == false);
			foreach (var str in q)
			{
				if (str.Type == StructureType.Flat || str.Type == StructureType.Rent)
					counter++;
				counter += GetChildStructuresNumber(str.Id.Value);
			}
			return counter;
		}
		
		/// <summary>
		/// Returns the row whose own Id is structureId, deleted or not; First throws
		/// InvalidOperationException when no row matches.
		/// </summary>
		public Structure GetParentStructure(int structureId)
		{
			return Database.Table<Structure>().Where(str => str.Id == structureId).First();
		}

		/// <summary>
		/// Builds a subtree from a template depth first: the structure, then its check points, then
		/// each child template. The site and building ids are passed down unchanged, so every
		/// created node points at the same site and building.
		/// </summary>
		public async Task<Structure> CreateFromTemplate(
			StructureTemplateDetail template,
			int parentStructureId,
			int? buildingStructureId,
			int? siteStructureId,
			int? index = null)
		{
			// A null index leaves the marker unset, so Add appends the structure after its
			// existing siblings; recursive calls pass the template position instead.
			var structure = new Structure()
			{
				Label = template.Label,
				BuildingStructureId = buildingStructureId,
				SiteStructureId = siteStructureId,
				ParentStructureId = parentStructureId,
				Type = template.Type,
				TemplateStructureId = template.Id,
				Index = index ?? Structure.DefaultNotSetIndex
			};
			await Add(structure);
			foreach (var checkPoint in template.CheckPoints)
			{
				// Creates one StructureTemplateCheckPoint per check point and per inspection type
				// it is available for, mandatory only when MandatoryInspectionTypes also lists
				// that type. A check point available for two types, one of them mandatory, gives
				// two rows, one with Mandatory true and one with false.
				foreach (var inspectionType in checkPoint.AvailableForInspectionTypes)
				{
					var sctp = new StructureTemplateCheckPoint()
					{
						InspectionType = inspectionType,
						Mandatory = checkPoint.MandatoryInspectionTypes.Contains(inspectionType),
						StructureId = structure.Id.Value,
						TemplateCheckPointId = checkPoint.Id.Value
					};

					await _structureTemplateCheckPointService.Add(sctp).ConfigureAwait(false);
				}
			}
			// Children are numbered 0, 1, 2 and so on in template order, so they skip the sibling
			// count in Add.
			var childIndex = 0;
			foreach (var templateChild in template.Children)
			{
				await CreateFromTemplate(templateChild, structure.Id.Value, buildingStructureId, siteStructureId, childIndex);
				childIndex++;
			}
			return structure;
		}

		/// <summary>
		/// Loads every non-deleted structure of the building or site in one query, ordered by
		/// Index, then links the nodes in memory. The node whose Id equals rootStructureId becomes
		/// the only root, so that row has to be among the loaded ones for the result to be
		/// non-empty.
		/// </summary>
		public List<TreeNode> GetBuildingTree(int rootStructureId, bool includeElements = false, int? inspectionId = null, InspectionType? inspectionType = null)
		{
			var roots = new List<TreeNode>();
			var structures = Database.Table<Structure>().Where(s => s.BuildingStructureId == rootStructureId || s.SiteStructureId == rootStructureId)
				.Where(s => s.IsDeleted == false)
				.OrderBy(s => s.Index).ToList();

			// Element types are dropped unless requested; a kept structure whose parent was
			// dropped then fails the parent lookup below.
			if (!includeElements)
				structures.RemoveAll(s => StructureBusinessRules.GetStructureElementTypes().Contains(s.Type));

			// Each row is mapped with BuildingAutoMapper into a StructureTreeNode, and the
			// dictionary keyed by Id lets every node find its parent without another query.
			var structureDict = structures.Select(BuildingAutoMapper.Map<StructureTreeNode>).ToDictionary(s => s.Id, s => s);
			foreach (var structureTreeNode in structureDict.Values)
			{
				if (structureTreeNode.Id == rootStructureId)
				{
					roots.Add(structureTreeNode);
					continue;
				}
				// Every non-root node needs its parent among the loaded rows; otherwise the whole
				// call throws rather than returning a partial tree.
				if (!structureDict.ContainsKey(structureTreeNode.ParentStructureId))
					throw new MilanorBuildingException($"Getting the tree failed, could not find ParentStructure for StructureId:'{structureTreeNode.Id}' and ParentStructureId:'{structureTreeNode.ParentStructureId}'");

				var parent = structureDict[structureTreeNode.ParentStructureId];

				// A PrivateUnit with no child left in the loaded list is not attached, so empty
				// private units are hidden. The check uses the filtered list, so a unit whose only
				// children are elements is also hidden when elements are excluded.
				if (structureTreeNode.Type == StructureType.PrivateUnit && structures.Any(s => s.ParentStructureId == structureTreeNode.Id.Value && !s.IsDeleted) == false)
					continue;

				parent.Children.Add(structureTreeNode);
				structureTreeNode.Parent = parent;
			}

			// With an inspection, nodes that the inspection structure service reports as finished
			// are flagged; ids outside the loaded tree are ignored.
			if (inspectionId != null)
			{
				var markedAsFinishedStructureIds = _inspectionStructureService.GetMarkedAsFinishedStructureIds(inspectionId.Value);
				foreach (var markedAsFinishedStructureId in markedAsFinishedStructureIds)
				{
					if (structureDict.ContainsKey(markedAsFinishedStructureId))
					{
						structureDict[markedAsFinishedStructureId].IsMarkedAsChecked = true;
					}
				}
			}

			// Children were appended in dictionary iteration order; the recursive sort sets their
			// final order.
			foreach (var root in roots)
			{
				RecursiveSortTree(root);
			}

			return roots;
		}

		/// <summary>
		/// Links nodes like GetBuildingTree, but the node for structureId becomes the root, and
		/// that structure is loaded even when it does not belong to rootStructureId. The other
		/// loaded nodes are still linked to their parents, but only the subtree under structureId
		/// can be reached from the returned list.
		/// </summary>
		public List<TreeNode> GetStructureTree(int rootStructureId, int structureId, bool includeElements = false, int? inspectionId = null, InspectionType? inspectionType = null)
		{
			var roots = new List<TreeNode>();
			var rootStructure = Get(structureId);
			var dbConnection = Database.Table<Structure>();
			var structures = dbConnection.Where(s => s.SiteStructureId == rootStructureId || s.BuildingStructureId == rootStructureId || s.Id == structureId)
				.Where(s => s.IsDeleted == false)
				.OrderBy(s => s.Index).ToList();

			if (!includeElements)
				structures.RemoveAll(s => StructureBusinessRules.GetStructureElementTypes().Contains(s.Type));

			var structureDict = structures.Select(BuildingAutoMapper.Map<StructureTreeNode>).ToDictionary(s => s.Id, s => s);
			foreach (var structureTreeNode in structureDict.Values)
			{
				if (structureTreeNode.Id == structureId)
				{
					roots.Add(structureTreeNode);
					continue;
				}
				// A node without a parent that is not structureId is skipped: it is neither a root
				// nor attached anywhere.
				if (structureTreeNode.ParentStructureId != null)
				{
					if (!structureDict.ContainsKey(structureTreeNode.ParentStructureId))
						throw new MilanorBuildingException($"Getting the tree failed, could not find ParentStructure for StructureId:'{structureTreeNode.Id}' and ParentStructureId:'{structureTreeNode.ParentStructureId}'");
					var parent = structureDict[structureTreeNode.ParentStructureId];

					if (structureTreeNode.Type == StructureType.PrivateUnit && structures.Any(s => s.ParentStructureId == structureTreeNode.Id.Value && !s.IsDeleted) == false)
						continue;

					parent.Children.Add(structureTreeNode);
					structureTreeNode.Parent = parent;

				}
			}

			if (inspectionId != null)
			{
				var markedAsFinishedStructureIds = _inspectionStructureService.GetMarkedAsFinishedStructureIds(inspectionId.Value);
				foreach (var markedAsFinishedStructureId in markedAsFinishedStructureIds)
				{
					if (structureDict.ContainsKey(markedAsFinishedStructureId))
					{
						structureDict[markedAsFinishedStructureId].IsMarkedAsChecked = true;
					}
				}
			}

			foreach (var root in roots)
			{
				RecursiveSortTree(root);
			}

			return roots;
		}

		/// <summary>
		/// Sorts each child list with SortTreeByType, top down and depth first, visiting every node
		/// once.
		/// </summary>
		private void RecursiveSortTree(TreeNode node)
		{
			node.Children.Sort(new SortTreeByType());
			foreach (var child in node.Children)
			{
				RecursiveSortTree(child);
			}
		}

		/// <summary>
		/// Proposals come back in this order: next basement, optional ground floor, next floor,
		/// then the translated name of the Building type. The ground floor is offered only where
		/// FloorLevelLabelHelper reports zero numbering for the login's country. List.Contains is
		/// case-sensitive, so only an entry equal to the upper-cased ground floor label suppresses
		/// it.
		/// </summary>
		public List<string> GetBuildingLayerNameProposals(List<string> currentBuildingLayerNames)
		{
			try
			{
				var labels = new List<string>();
				var nextFloorLabel = FloorLevelLabelHelper.GetNextFLoorLabel(currentBuildingLayerNames);
				var nextBasementLabel = FloorLevelLabelHelper.GetNextBasementLabel(currentBuildingLayerNames);
				labels.Add(nextBasementLabel);
				if (FloorLevelLabelHelper.IsZeroNumbering(Database.CurrentLogin.Country) && !currentBuildingLayerNames.Contains(FloorLevel.GroundFloor.ToUpper()))
				{
					labels.Add(FloorLevel.GroundFloor);
				}
				labels.Add(nextFloorLabel);
				labels.Add(EnumTranslations.GetTranslation(StructureType.Building));

				return labels;
			}
			catch (Exception ex)
			{
				throw HandleException(ex, $"Failed to get building layer name proposals");
			}
		}

		/// <summary>
		/// Non-deleted direct children in Index order; Add uses the count of this list as the next
		/// free index.
		/// </summary>
		public List<Structure> ListByParent(int parentStructureId)
		{
			return Database.Table<Structure>().Where(s => s.ParentStructureId == parentStructureId && s.IsDeleted == false).OrderBy(s => s.Index).ToList();
		}

		/// <summary>
		/// All non-deleted structures, in no particular order since no OrderBy is applied.
		/// </summary>
		public List<Structure> List()
		{
			return Database.Table<Structure>().Where(s => s.IsDeleted == false).ToList();
		}

		/// <summary>
		/// The recursive query starts at structureId and joins to each parent in turn, numbering
		/// the steps 1, 2, 3 upward. It stops at the top or at a deleted structure. A null, unknown
		/// or deleted starting id yields no rows and an empty string.
		/// </summary>
		public string GetStructurePath(int? structureId, string seperator = " / ", bool topDown = false, bool withRootLabel = false, bool withPrivateUnitsLabel = false)
		{
			try
			{
				var unsortedBreadCrumbElements = Database.Query<Structure>(@"
					WITH RECURSIVE RecursiveStructure(Id, parentStructureId, Label, Type,'Index') AS (
						select Id, parentStructureId, Label, Type, 1 as 'Index' from Structure where Id = ? and IsDeleted = 0
							UNION ALL
						select Structure.Id, Structure.parentStructureId, Structure.Label, Structure.Type, RecursiveStructure.'Index' + 1 As 'Index'
						from Structure
						join RecursiveStructure on Structure.Id = RecursiveStructure.ParentStructureId
						where Structure.IsDeleted = 0
				    )
					SELECT* FROM RecursiveStructure order by 'Index'", structureId).ToList();

				// Reversing flips the reading direction. Take site A, building B and floor C, with
				// rows coming back from C upward: once A is removed, the default gives "C / B" and
				// topDown gives "B / C".
				if (topDown)
					unsortedBreadCrumbElements.Reverse();
				// Drops the topmost ancestor, the one with no parent, unless it is the starting
				// structure, so a root asked for directly still shows its own label.
				if (!withRootLabel) 
					unsortedBreadCrumbElements.RemoveAll(s => s.ParentStructureId == null && s.Id != structureId);
				// Private units are left out of the path unless withPrivateUnitsLabel is set.
				if (!withPrivateUnitsLabel) 
					unsortedBreadCrumbElements.RemoveAll(s => s.Type == StructureType.PrivateUnit);

				return string.Join(seperator, unsortedBreadCrumbElements.Select(s => s.Label));
			}
			catch (Exception ex)
			{
				throw HandleException(ex, $"Error structurePath for structureId:'{structureId}', topDown:'{topDown}'");
			}
		}

		/// <summary>
		/// Splitting on ';' and dropping blank pieces leaves three statements: the DROP, the CREATE
		/// of TempRecursiveStructure, and the final counting query.
		/// </summary>
		public DeleteStructureSummary GetDeleteStructureSummary(int structureId)
		{
			try
			{
				//Only take valid queries
				var queries = DeleteStructureSummaryQuery.Split(';').Select(q => q.Trim()).Where(q => !string.IsNullOrEmpty(q)).ToList();
				var structureElementTypes = StructureBusinessRules.GetStructureElementTypes();

				//Execute all but the last query (last query will return the summary)
				foreach (var query in queries.Take(queries.Count - 1))
				{
					// {0} becomes one '?' per element type, and the arguments are the structure id
					// followed by each type's ToString(), so Type is matched by name. With three
					// element types the clause reads NOT IN (?, ?, ?) and gets four arguments. The
					// DROP has no {0}, so formatting leaves it unchanged.
					var q = string.Format(query, string.Join(", ", structureElementTypes.Select(t => "?")));
					var args = new List<object>() { structureId };
					args.AddRange(structureElementTypes.Select(t => t.ToString()).ToList());
					Database.Execute(q, args.ToArray());
				}
				//Execute the last query and get the summary
				return Database.Query<DeleteStructureSummary>(queries.Last(), structureId).Single();
			}
			catch (Exception ex)
			{
				throw HandleException(ex, $"Error retrieving DeleteSummary for structure with Id:'{structureId}'");
			}
		}

		/// <summary>
		/// Runs the soft-delete script one statement at a time inside a single transaction scope.
		/// Every statement gets the same three arguments: ?1 the structure id, ?2 the current UTC
		/// time and ?3 the current login id.
		/// </summary>
		public void DeleteStructure(int structureId)
		{
			try
			{
				using (var scope = Database.CreateTransactionScope())
				{
					//Loop the type of information to delete because executing a single query with all of them cancelled out was very slow
					var queries = DeleteStructureQuery.Split(';').Select(q => q.Trim()).Where(q => !string.IsNullOrEmpty(q)).ToList();

					foreach (var query in queries)
					{
						Database.Execute(query, structureId, DateTime.UtcNow, Database.CurrentLoginId);
					}
					// Complete is reached only when every statement has run; an exception skips
					// it, so the scope is disposed uncompleted before HandleException wraps the
					// error.
					scope.Complete();
				}
			}
			catch (Exception ex)
			{
				throw HandleException(ex, $"Error deleting structure with Id:'{structureId}'");
			}
		}

		/// <summary>
		/// Returns true as soon as an item's Index differs from its position: [0, 2, 1] counts as
		/// changed at position 1. An empty list counts as unchanged.
		/// </summary>
		private bool HasOrderChanged(List<ISortedStructure> structures)
		{
			for (int i = 0; i < structures.Count; i++)
			{
				if (structures[i].Index != i)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Renumbers the given siblings to 0 through n-1 in list order, on the objects and in the
		/// database, but only when at least one index is off. Every row is then rewritten, not only
		/// the moved ones, each by its own Execute and with no transaction here. Both branches log
		/// the list to the console.
		/// </summary>
		public void UpdateOrderOfStructures(List<ISortedStructure> structures)
		{
			try
			{
				if (HasOrderChanged(structures))
				{
					for (int i = 0; i < structures.Count; i++)
					{
						var structure = structures[i];
						structure.Index = i;

						Database.Execute(ReOrderQuery, structure.Index, structure.Id, DateTime.UtcNow);
					}

					Console.WriteLine("UpdateOrderOfStructures: " + string.Join(", ", structures.Select(s => $"{s.Index}:{s.Label}")));
				}
				else
				{
					Console.WriteLine("order has not changed: " + string.Join(", ", structures.Select(s => $"{s.Index}:{s.Label}")));
				}
			}
			catch (Exception ex)
			{
				// A null list makes HasOrderChanged throw; the message then falls back to an empty
				// id list instead of throwing again.
				throw HandleException(ex, $"Error re ordering structures with Ids:'{string.Join(",", structures?.Select(s => s.Id) ?? new List<int?>())}'");
			}
		}

		/// <summary>
		/// Finds the first child of the given type directly under the tree root for toStructure. It
		/// copies label, rooms, surface and index onto that child from fromStructure, and the
		/// address from toStructure. First throws when no such child exists; an empty tree leaves
		/// childToUpdate null, so reading its Id throws.
		/// </summary>
		private void PopulateAndUpdateStructure(Structure fromStructure, Structure toStructure, StructureType type)
		{
			var childrenOfRoot = GetBuildingTree(toStructure.Id.Value);
			var childToUpdate = childrenOfRoot?.FirstOrDefault()?.Children.First(s => ((StructureTreeNode)s).Type == type) as StructureTreeNode;
			var structureId = childToUpdate.Id.Value;

			var structure = Get(structureId);
			structure.Label = fromStructure.Label;
			structure.NumberOfRooms = fromStructure.NumberOfRooms;
			structure.SurfaceArea = fromStructure.SurfaceArea;
			structure.AddressId = toStructure.AddressId;
			structure.Index = fromStructure.Index;

			Update(structure);
		}

		/// <summary>
		/// Orders siblings by the type rank from StructureTypeToInt, then by Index. A Floor at rank
		/// 3 sorts before a Location at rank 4, and two Floors with Index 2 and 0 come out as 0,
		/// then 2. A node that is not a StructureTreeNode is ranked like a Site.
		/// </summary>
		private class SortTreeByType : IComparer<TreeNode>
		{
			public int Compare(TreeNode x, TreeNode y)
			{
				var structureTreeNodeX = x as StructureTreeNode;
				var structureTreeNodeY = y as StructureTreeNode;

				var xValue = StructureTypeToInt(structureTreeNodeX?.Type ?? StructureType.Site);
				var yValue = StructureTypeToInt(structureTreeNodeY?.Type ?? StructureType.Site);

				if (xValue == yValue)
				{
					if (structureTreeNodeX.Index == structureTreeNodeY.Index)
						return 0;

					if (structureTreeNodeX.Index < structureTreeNodeY.Index)
						return -1;
					else
						return 1;
				}
				else if (xValue < yValue)
				{
					return -1;
				}
				else
				{
					return 1;
				}
			}

			/// <summary>
			/// Floor and Storey share rank 3, and Space and PublicUnit share rank 5; any other type
			/// gets 999 and sorts after all the listed ones.
			/// </summary>
			private int StructureTypeToInt(StructureType structureType)
			{
				switch (structureType)
				{
					case StructureType.Site:
						return 0;
					case StructureType.Building:
						return 1;
					case StructureType.Meter:
						return 2;
					case StructureType.Floor:
					case StructureType.Storey:
						return 3;
					case StructureType.Location:
						return 4;
					case StructureType.Space:
					case StructureType.PublicUnit:
						return 5;
					case StructureType.PrivateUnit:
						return 6;
					case StructureType.Rent:
						return 7;
					default:
						return 999;
				}
			}
		}
	}
}
