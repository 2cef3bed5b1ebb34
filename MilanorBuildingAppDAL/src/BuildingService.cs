/*
 * Builds building and site summaries from the Structure table and creates new buildings and sites.
 * Every read runs BuildingSummaryQuery, which joins each Building or Site structure with its
 * address, first photo, latest created inspection and, for sites, a count of child buildings. Each
 * returned row is mapped to a BuildingSummary, and any photo gets a local file path from the
 * multimedium service. List, GetBuildingsForInspection and AnyAvailableBuildings limit results to
 * the top-level structures the login may read. CreateSite and Create store the address first, then
 * the structures that reference it, and read the result back through Get.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;

namespace Milanor.Building.App.DAL
{
	internal class BuildingService : BaseService, IBuildingService
	{
		private readonly IMultimediumService _multimediumService;
		private readonly IPermissionsService _permissionsService;
		private readonly IAddressService _addressService;
		private readonly IStructureService _structureService;
		private readonly IStructureContactService _structureContactService;

		/// <summary>
		/// Ends inside its WHERE clause, so callers narrow it by appending " AND ..." conditions.
		/// Each row has at most one inspection, the newest Created one by ExecutedOn. It also has
		/// at most one photo, the earliest non-deleted StructureMultimedium by ClientCreatedOn. The
		/// inner join on Address drops any structure that has no address row.
		/// </summary>
		private static readonly string BuildingSummaryQuery = $@"
			SELECT
                Structure.Id as StructureId,
                Structure.BuildingStructureId as BuildingStructureId,
                Structure.SiteStructureId as SiteStructureId, 
				Structure.Label as Label,
                Structure.Type as Type,
                Structure.Reference as Reference,
				Address.Street as Street, 
				Address.HouseNumber as HouseNumber, 
				Address.HouseNumberExtension as HouseNumberExtension,
				Address.Mailbox as Mailbox,
				Address.ZipCode as ZipCode,
				Address.City as City, 
				Address.Country as Country,
				Address.Latitude as Latitude,
				Address.Longitude as Longitude,
				Address.Label as AddressLabel,
				StructureMultimedium.MultimediumId as MultimediumId,
				Multimedium.HasFile as HasMultimediumFile,
				Multimedium.HasEditedFile as HasEditedMultimediumFile,
				Inspection.Id as LastInspectionId,
                Inspection.Type as LastInspectionType,
				Inspection.ExecutedOn as LastInspectionExecutedOn,
				Contact.FirstName as LastInspectionExecutorFirstName,
				Contact.LastName as LastInspectionExecutorLastName,
                linkedBuildings.AmountOfBuildings as LinkedBuildings
			FROM Structure
			JOIN Address on Structure.AddressId = Address.Id
			LEFT JOIN Inspection on Inspection.Id = ( Select Id FROM Inspection WHERE RootStructureId = Structure.Id AND FlowStatus = '{InspectionFlowStatus.Created}' ORDER BY ExecutedOn desc LIMIT 1)
			LEFT JOIN Contact on Inspection.ExecutorLoginId is not null AND Inspection.ExecutorLoginId = Contact.LoginId
			LEFT JOIN StructureMultimedium on MultimediumId = (SELECT MultimediumId FROM StructureMultimedium WHERE Structure.Id = StructureMultimedium.StructureId AND StructureMultimedium.IsDeleted = 0 ORDER BY StructureMultimedium.ClientCreatedOn ASC LIMIT 1)
			LEFT JOIN Multimedium on StructureMultimedium.MultimediumId = Multimedium.Id
            LEFT JOIN (
                SELECT ParentStructureId, count(*) AmountOfBuildings
                FROM Structure
                WHERE IsDeleted = 0 AND Type = 'Building'
                GROUP BY ParentStructureId
            ) linkedBuildings on linkedBuildings.ParentStructureId = Structure.Id AND Structure.Type = 'Site' 
			WHERE
				(Structure.Type = '{StructureType.Building}' OR Structure.Type = '{StructureType.Site}')
                and Structure.IsDeleted = 0
		";

		/// <summary>
		/// Returns only top-level structures (ParentStructureId null), so buildings placed under a
		/// site never appear here.
		/// </summary>
		private static readonly string BuildingIdsQuery = $"SELECT Id FROM Structure WHERE (Type='{StructureType.Building}' OR Type='{StructureType.Site}') and ParentStructureId is null and IsDeleted = 0";

		/// <summary>
		/// Creates a Site structure for a newly stored address. The structure's AddressId is read
		/// from the address after Add. Unlike Create, these writes run without a transaction scope.
		/// </summary>
		public async Task<BuildingSummary> CreateSite(Address address)
		{
			await _addressService.Add(address);
			var siteStructure = new Structure
			{
				Label = address.ResidenceOrAddress(),
				Type = StructureType.Site,
				AddressId = address.Id
			};
			await _structureService.Add(siteStructure);
			
			// A site names itself as its own site, which needs the Id from the first insert. That
			// is why a second write, an Update, follows.
			siteStructure.SiteStructureId = siteStructure.Id;
			_structureService.Update(siteStructure);
			return Get(siteStructure.Id.Value);
		}

		/// <summary>
		/// Renames the structure and returns the summary re-read through Get, so the caller sees
		/// the stored label.
		/// </summary>
		public BuildingSummary UpdateSiteName(int siteId, string siteName)
		{
			var structure = _structureService.Get(siteId);
			structure.Label = siteName;
			_structureService.Update(structure);

			return Get(structure.Id.Value);
		}

		public BuildingService(IStructureService structureService,
			IAddressService addressService, IMultimediumService multimediumService, IBuildingDatabase database,
			IErrorService errorService, IPermissionsService permissionsService,
			IStructureContactService structureContactService) : base(database, errorService)
		{
			_multimediumService = multimediumService;
			_permissionsService = permissionsService;
			_addressService = addressService;
			_structureService = structureService;
			_structureContactService = structureContactService;
		}

		/// <summary>
		/// Returns summaries for the top-level buildings and sites the login may read. Buildings
		/// under a site are left out because GetAvailableBuildingIds never yields their ids.
		/// </summary>
		public List<BuildingSummary> List(int loginId)
		{
			var result = Database.Query<BuildingSummaryFlatDb>(BuildingSummaryQuery)
				 .ToList();

			var availableBuildingIds = GetAvailableBuildingIds(loginId);
			// For example, if the query returns structures 5, 7 and 12 and the allowed ids are [5,
			// 7], only 5 and 7 are kept.
			var linkedResults = result.Where( e => availableBuildingIds.Contains(e.StructureId));


			var myRes = linkedResults.Select(flat => flat.Map()).ToList();
			foreach (BuildingSummary buildingSummary in myRes)
			{
				SetMultimediumLocalPaths(buildingSummary.Multimedium);
			}

			return myRes;
		}

		/// <summary>
		/// Like List, but each readable site is replaced by its child buildings. The result holds
		/// only buildings, and a site with no buildings adds nothing.
		/// </summary>
		public List<BuildingSummary> GetBuildingsForInspection(int loginId)
		{
			var result = Database.Query<BuildingSummaryFlatDb>(BuildingSummaryQuery).ToList();
			
			var availableBuildingIds = GetAvailableBuildingIds(loginId);
			var sortableBuildingsOrSites = result.Where(e => availableBuildingIds.Contains(e.StructureId)).ToList();
			var flatList = new List<BuildingSummaryFlatDb>();
			foreach (var flatResult in sortableBuildingsOrSites)
			{
				if (flatResult.Type == StructureType.Site)
				{
					// This runs one extra query per site, using the same summary query filtered on
					// ParentStructureId.
					var buildings = GetBuildingsFlatFromSite(flatResult.StructureId);
					flatList.AddRange(buildings);
				}
				else
				{
					flatList.Add(flatResult);	
				}
			}

			var myRes = flatList.Select(flat => flat.Map()).ToList();
			foreach (BuildingSummary buildingSummary in myRes)
			{
				SetMultimediumLocalPaths(buildingSummary.Multimedium);
			}

			return myRes;
		}

		/// <summary>
		/// Returns every non-deleted building or site whose parent is the given structure. No
		/// permission filter is applied here.
		/// </summary>
		public List<BuildingSummary> GetBuildingsFromSite(int siteStructureId)
		{
			// "?1" binds the first argument passed to Query, here siteStructureId.
			string query = BuildingSummaryQuery + $" AND Structure.ParentStructureId = ?1";
			var result = Database.Query<BuildingSummaryFlatDb>(query, siteStructureId)
				.ToList();

			var myRes = result.Select(flat => flat.Map()).ToList();
			foreach (BuildingSummary buildingSummary in myRes)
			{
				SetMultimediumLocalPaths(buildingSummary.Multimedium);
			}

			return myRes;
		}

		/// <summary>
		/// Gives the same rows as GetBuildingsFromSite but keeps them flat, so
		/// GetBuildingsForInspection can merge them before mapping.
		/// </summary>
		private List<BuildingSummaryFlatDb> GetBuildingsFlatFromSite(int siteStructureId)
		{
			string query = BuildingSummaryQuery + $" AND Structure.ParentStructureId = ?1";
			return Database.Query<BuildingSummaryFlatDb>(query, siteStructureId).ToList();
		} 

		/// <summary>
		/// Lists a structure's non-deleted documents, oldest ServerCreatedOn first, each with its
		/// creator's name and multimedium.
		/// </summary>
		public IEnumerable<BuildingDocumentDetails> GetDocuments(int buildingId)
		{
			try
			{
				// The result is deferred: the Contact lookup and multimedium load for each
				// document run only when the caller enumerates it, after this try block has
				// returned.
				return Database.Table<BuildingDocument>().Where(e => !e.IsDeleted && e.StructureId == buildingId)
					.OrderBy(e => e.ServerCreatedOn)
					.Select(e =>
					{
						// When CreatedBy is null the predicate matches nothing, so CreatedBy
						// becomes null. SingleOrDefault throws if two contacts share the LoginId.
						var createdBy = Database.Table<Contact>().SingleOrDefault(r => e.CreatedBy.HasValue && r.LoginId == e.CreatedBy);

						return new BuildingDocumentDetails
						{
							Label = e.Label,
							Description = e.Description,
							CreatedOn = e.ServerCreatedOn,
							CreatedBy = createdBy?.FullName(),
							Multimedium = _multimediumService.Get(e.MultimediumId, false)
						};
					});
			}
			catch (Exception e)
			{
				throw HandleException(e, $"Error during getting BuildingDocumentDetails");
			}
		}

		/// <summary>
		/// Resolves which top-level building and site ids a login may read, based on its
		/// BUILDING_READ permissions.
		/// </summary>
		private IEnumerable<int> GetAvailableBuildingIds(int loginId)
		{
			var allBuildingIds = Database.Query<SimpleQueryResult>(BuildingIdsQuery)
				.Select(e => e.Id).ToList();
			var permissionsForLogin = _permissionsService.GetPermissionsForLogin(loginId).ToList();

			// A BUILDING_READ permission with no RootStructureId grants every top-level id at
			// once.
			if (permissionsForLogin.Any(e => e.Permission == Permission.BUILDING_READ && !e.RootStructureId.HasValue))
				return allBuildingIds;

			var allowedBuildingIds = new List<int>();
			foreach (var buildingId in allBuildingIds)
			{
				// Otherwise an id is kept only if a BUILDING_READ permission names it as
				// RootStructureId. For example, permissions rooted at 5 and 9 with top-level ids
				// [5, 7] yield [5].
				if(permissionsForLogin.Any( e => e.Permission == Permission.BUILDING_READ && e.RootStructureId == buildingId))
					allowedBuildingIds.Add(buildingId);
			}

			return allowedBuildingIds;
		}

		/// <summary>
		/// Builds the full allowed-id list just to test whether it has any entries.
		/// </summary>
		public bool AnyAvailableBuildings(int loginId) => GetAvailableBuildingIds(loginId).Any();

		/// <summary>
		/// Accepts a null multimedium or one without an Id and leaves it unchanged. Otherwise it
		/// looks up the photo's local path.
		/// </summary>
		private void SetMultimediumLocalPaths(Multimedium multimedium)
		{
			if (multimedium?.Id != null)
			{
				multimedium.LocalFilePath =
					_multimediumService.GetFilePath(multimedium.Id.Value, MultimediumType.PHOTO, false);
			}
		}

		/// <summary>
		/// Works for both buildings and sites, since the query covers both types.
		/// </summary>
		public BuildingSummary Get(int rootStructureId)
		{
			string query = BuildingSummaryQuery + $" AND Structure.Id = ?";
			// Single throws when the id matches no non-deleted Building or Site with an address
			// row, and also when it matches more than one row.
			var result = Database.Query<BuildingSummaryFlatDb>(query, rootStructureId).Single();

			var myRes = result.Map();
			SetMultimediumLocalPaths(myRes.Multimedium);
			return myRes;
		}

		/// <summary>
		/// Returns every non-deleted Floor that carries this BuildingStructureId, at any depth
		/// below the building.
		/// </summary>
		public List<Milanor.Building.App.Model.Table.Structure> GetBuildingFloors(int buildingStructureId)
		{
			List<Milanor.Building.App.Model.Table.Structure> result;
			try
			{
				// The id and IsDeleted conditions run in the database. The type filter runs in
				// memory on the rows loaded by ToList.
				result = Database.Table<Milanor.Building.App.Model.Table.Structure>()
					.Where(s => s.BuildingStructureId == buildingStructureId && !s.IsDeleted)
					.ToList()
					.Where(s => s.Type == StructureType.Floor)
					.ToList();
			}
			catch (Exception e)
			{
				throw HandleException(e,
					$"Failed to get floors for building with id {buildingStructureId}");
			}

			return result;
		}

		/// <summary>
		/// Holds one row of BuildingSummaryQuery. Properties are filled from columns with matching
		/// names; those with no matching column in the query keep their defaults.
		/// </summary>
		private class BuildingSummaryFlatDb
		{
			public int? MultimediumId { get; set; }
			private MultimediumType? MultimediumType { get; set; }
			public int? Width { get; set; }
			public int? Height { get; set; }
			public bool? WithAnnotation { get; set; }
			public bool? HasMultimediumFile { get; set; }
			public bool? HasEditedMultimediumFile { get; set; }

			public int StructureId { get; set; }
			public int? SiteStructureId { get; set; }
			public string Label { get; set; }
			public string Reference { get; set; }

			public StructureType Type { get; set; }


			public int? AddressId { get; set; }
			public string Street { get; set; }
			public int? HouseNumber { get; set; }
			public string HouseNumberExtension { get; set; }
			public string MailBox { get; set; }
			public string ZipCode { get; set; }
			public string City { get; set; }
			public CountryType Country { get; set; }
			public StateType? State { get; set; }
			public decimal? Latitude { get; set; }
			public decimal? Longitude { get; set; }
			public string AddressLabel { get; set; }

			public int? LastInspectionId { get; set; }
			public InspectionType LastInspectionType { get; set; }
			public DateTime? LastInspectionExecutedOn { get; set; }
			public string LastInspectionExecutorFirstName { get; set; }
			public string LastInspectionExecutorLastName { get; set; }
            public int? LinkedBuildings { get; set; }

            /// <summary>
            /// Builds the nested BuildingSummary from the flat row, adding the photo and inspection
            /// parts only when their left joins matched.
            /// </summary>
            public BuildingSummary Map()
			{
				var result = new BuildingSummary
				{
					StructureId = StructureId,
                    SiteStructureId = SiteStructureId,
					Type = Type,
					Address = new Milanor.Building.App.Model.Table.Address
					{
						Id = AddressId,
						Street = Street,
						HouseNumber = HouseNumber,
						HouseNumberExtension = HouseNumberExtension,
						MailBox = MailBox,
						ZipCode = ZipCode,
						City = City,
						Country = Country,
						State = State,
						Latitude = Latitude,
						Longitude = Longitude,
						Label = AddressLabel
					},
					Label = Label,
                    LinkedBuildings = LinkedBuildings,
					Reference = Reference
				};

				// A joined photo is always typed PHOTO. Null flags from the join become false.
				if (MultimediumId != null)
					result.Multimedium = new Multimedium
					{
						Id = MultimediumId,
						Type = Milanor.Common.Enums.MultimediumType.PHOTO,
						WithAnnotation = WithAnnotation == true,
						HasFile = HasMultimediumFile == true,
						HasEditedFile = HasEditedMultimediumFile == true,
						Width = Width,
						Height = Height
					};

				// LastInspectionType is not nullable, so it is read only when an inspection row
				// was joined.
				if (LastInspectionId != null)
					result.LastInspectionDetail = new InspectionDetail
					{
						Inspection = new Milanor.Building.App.Model.Table.Inspection
						{
							Id = LastInspectionId,
							Type = LastInspectionType,
							ExecutedOn = LastInspectionExecutedOn
						},
						ExecutorContact = new Milanor.Building.App.Model.Table.Contact
						{
							FirstName = LastInspectionExecutorFirstName,
							LastName = LastInspectionExecutorLastName
						}
					};

				return result;
			}
		}

		private class SimpleQueryResult
		{
			public int Id { get; set; }
		}

		/// <summary>
		/// Creates a building for a new address, optionally under a site, together with its default
		/// child structures, and returns its summary.
		/// </summary>
		public async Task<BuildingSummary> Create(int? siteStructureId, Milanor.Building.App.Model.Table.Address address, string reference = null)
		{
			try
			{
				// The address must be new: a null address or one that already has an Id is
				// rejected before anything is written.
				if (address == null)
					throw new MilanorBuildingException("address is required");

				if (address.Id.HasValue)
					throw new MilanorBuildingException("address id must be null");

				Milanor.Building.App.Model.Table.Structure buildingStructure;
				// The address, the building and its five default children are inserted together.
				// If Complete is not reached, none of them are kept.
				using (var transaction = CreateTransactionScope())
				{
					await _addressService.Add(address);

                    // With a site id, the building's parent is that site, so it shows in
                    // GetBuildingsFromSite and not in List. Without one, it is a top-level
                    // building.
                    buildingStructure = new Milanor.Building.App.Model.Table.Structure
                    {
                        AddressId = address.Id,
                        Label = address.ResidenceOrAddress(),
						SiteStructureId = siteStructureId,
						ParentStructureId = siteStructureId,
						Reference = reference
					};
					await _structureService.Add(buildingStructure);

					// A building names itself as its own building, which needs the Id from the
					// insert above. The children below take their BuildingStructureId and
					// ParentStructureId from this value.
					buildingStructure.BuildingStructureId = buildingStructure.Id;
					await Task.Run(() => _structureService.Update(buildingStructure));

                    // The entrance, floor, parking surface, terrain and meters are the default parts
                    // of every new building. Each hangs directly under the building and carries the
                    // same SiteStructureId, which is null for a building without a site.
                    var entranceStructure = new Milanor.Building.App.Model.Table.Structure
                    {
                        Label = EnumTranslations.GetTranslation(StructureType.Entrance),
                        Type = StructureType.Entrance,
                        ParentStructureId = buildingStructure.Id,
                        BuildingStructureId = buildingStructure.Id,
						SiteStructureId = siteStructureId
					};
					await _structureService.Add(entranceStructure);

					var floorZeroStructure = new Milanor.Building.App.Model.Table.Structure
                    {
                        Type = StructureType.Floor,
                        Label = EnumTranslations.GetTranslation(StructureType.Floor),
                        BuildingStructureId = buildingStructure.BuildingStructureId,
                        ParentStructureId = buildingStructure.BuildingStructureId,
						SiteStructureId = siteStructureId
					};
					await _structureService.Add(floorZeroStructure);

                    var parkingStructure = new Milanor.Building.App.Model.Table.Structure
                    {
                        Type = StructureType.ParkingSurface,
                        Label = EnumTranslations.GetTranslation(StructureType.ParkingSurface),
                        BuildingStructureId = buildingStructure.BuildingStructureId,
                        ParentStructureId = buildingStructure.BuildingStructureId,
						SiteStructureId = siteStructureId
					};
					await _structureService.Add(parkingStructure);

                    var terrainStructure = new Milanor.Building.App.Model.Table.Structure
                    {
                        Type = StructureType.Terrain,
                        Label = EnumTranslations.GetTranslation(StructureType.Terrain),
                        BuildingStructureId = buildingStructure.BuildingStructureId,
                        ParentStructureId = buildingStructure.BuildingStructureId,
						SiteStructureId = siteStructureId
					};
					await _structureService.Add(terrainStructure);

                    await _structureService.Add(new Milanor.Building.App.Model.Table.Structure
                    {
                        Type = StructureType.Meter,
                        Label = EnumTranslations.GetTranslation(StructureType.Meter),
                        BuildingStructureId = buildingStructure.BuildingStructureId,
                        ParentStructureId = buildingStructure.BuildingStructureId,
						SiteStructureId = siteStructureId
					});

                    // Without this call, disposing the scope drops the address and all six
                    // structures.
                    transaction.Complete();
				}

				// The summary is read after the scope is disposed.
				return Get(buildingStructure.Id.Value);
			}
			catch (Exception e)
			{
				// Validation errors thrown above also pass through HandleException, with this
				// message.
				throw HandleException(e, $"Error during structure linking");
			}
		}

		/// <summary>
		/// Checks that the structure exists, then asks the structure service to copy it.
		/// </summary>
		public async Task DuplicateBuildingStructure(int structureId)
		{
			try
			{
				var structure = _structureService.Get(structureId);
				if (structure == null)
					throw new MilanorBuildingException($"Building structure not found with id:'{structureId}', ", null, ErrorType.NotFound);

				await _structureService.Duplicate(structureId);
			}
			catch (Exception e)
			{
				throw HandleException(e, $"Error during structure copy with structureId: '{structureId}'");
			}
		}
	}
}
