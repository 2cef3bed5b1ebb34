/*
 * Builds the list of tiles shown for a unit. Create stores the current login, the current
 * subscription and the unit in fields. AddDefaultTiles then fills the list with tiles checked
 * against both the structure permission and the subscription's products, and HandleDisabledTiles
 * filters that list and appends show, hide or upgrade tiles. The helpers read those fields, so the
 * fields hold meaningful values only during a Create call on that instance.
 */
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel.BuildingTiles;
using Milanor.Building.App.ViewModel.Models.API;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.ViewModel.UnitTiles
{
	public interface IUnitTileCreationService
	{
		List<UnitTile> Create(IUnit unit, bool showDisabledTiles);
	}

	public class UnitTileCreationService : IUnitTileCreationService
	{
		private readonly IProductsService      _productsService;
		private readonly IReadOnlyUserStoreService _userStoreService;

		private BuildingProductType _currentSubscription;
		private IAppLogin           _currentLogin;
		private IUnit               _unit;
		private List<UnitTile>      _tiles;

		public UnitTileCreationService(IProductsService productsService, IReadOnlyUserStoreService userStoreService)
		{
			_productsService = productsService;
			_userStoreService = userStoreService;
		}

		public List<UnitTile> Create(IUnit unit, bool showDisabledTiles)
		{
			_currentLogin = _userStoreService.CurrentLogin;
			_currentSubscription = _productsService.GetCurrentSubscription();
			_unit = unit;
			_tiles = new List<UnitTile>();

			AddDefaultTiles();
			HandleDisabledTiles(showDisabledTiles);

			return _tiles;
		}

		/// <summary>
		/// Reads the store on every access, unlike the snapshot that Create keeps in _currentLogin.
		/// </summary>
		public IAppLogin CurrentLogin => _userStoreService.CurrentLogin;

		private void AddDefaultTiles()
		{
			// The result keeps this order: the six inspection tiles, then direct issue, issues,
			// contacts and logbook. Disabled tiles are removed later.
			AddInspectionTile(Permission.CreateInspection_Inspection, InspectionType.Check, TileType.Inspect, Localization.InspectDescription, Localization.InspectDisabledDescription);
			AddInspectionTile(Permission.CreateInspection_CheckUp, InspectionType.InlineJsonCheckup, TileType.LaunchCheckUpInspection, Localization.CheckUpDescription, Localization.CheckUpDisabledDescription);
			AddInspectionTile(Permission.CreateInspection_QuickAudit, InspectionType.QuickAudit, TileType.LaunchQuickAuditInspection, Localization.QuickAuditDescription, Localization.QuickAuditDisabledDescription);
			AddInspectionTile(Permission.CreateInspection_QuickAuditLite, InspectionType.QuickInspection, TileType.LaunchQuickAuditLiteInspection, Localization.ChecklistDescription, Localization.ChecklistDisabledDescription);
			AddInspectionTile(Permission.CreateInspection_CheckList, InspectionType.CheckList, TileType.LaunchChecklistInspection, Localization.ChecklistDescription, Localization.ChecklistDisabledDescription);
			AddInspectionTile(Permission.CreateInspection_MeterReading, InspectionType.MeterReading, TileType.LaunchMeterInspection, Localization.MeterReadingDescription, Localization.MeterReadingDisabledDescription);

			// Tiles that set no flags keep both at true, so they pass every filter.
			_tiles.Add(new UnitTile
			{
				Title = Localization.AddDirectIssueToBuilding,
				Type = TileType.AddDirectIssue,
				Unit = _unit
			});

			_tiles.Add(new UnitTile
			{
				Title = Localization.IssueList,
				Type = TileType.Issues,
				Unit = _unit
			});

			_tiles.Add(new UnitTile
			{
				EnabledForStructure = PermissionEnabledForStructure(Permission.ViewContacts),
				EnabledForSubscription = PermissionEnabledForSubscription(Permission.ViewContacts),
				Title = Localization.Contacts,
				Description = Localization.ContactsDescription,
				DisabledDescription = Localization.ContactsDisabledDescription,
				Type = TileType.Contacts,
				Unit = _unit
			});

			_tiles.Add(new UnitTile
			{
				Title = Localization.ViewLogbook,
				Type = TileType.ViewLogbook,
				Unit = _unit
			});
		}

		private void AddInspectionTile(Permission permission, InspectionType inspectionType, TileType unitTileType, string description, string disabledDescription)
		{
			_tiles.Add(new UnitTile
			{
				EnabledForStructure = PermissionEnabledForStructure(permission),
				EnabledForSubscription = PermissionEnabledForSubscription(permission),
				Title = EnumTranslations.GetTranslation(inspectionType),
				Description = description,
				DisabledDescription = disabledDescription,
				Type = unitTileType,
				InspectionType = inspectionType,
				Unit = _unit
			});
		}

		private bool PermissionEnabledForStructure(Permission permission)
		{
			// The unit's structure id is passed along with the permission, so the check is made
			// for this unit and not for the login alone.
			return _currentLogin.CheckPermission(permission, _unit.StructureId);
		}

		private bool PermissionEnabledForSubscription(Permission permission)
		{
			// Rebuilds the product's permission set on each call. A permission counts only if the
			// current subscription includes it.
			return PermissionBusinessRules.AvailablePermissionsByProduct(_currentSubscription).Contains(permission);
		}

		private void HandleDisabledTiles(bool showDisabledTiles)
		{
			// Captured before filtering: every tile the subscription blocks, whether or not the
			// structure allows it. Tiles blocked only by the structure are dropped for good.
			var unavailableTiles = _tiles.Where(x => !x.EnabledForSubscription).ToList();
			_tiles = _tiles.Where(x => x.Enabled).ToList();

			// Without ViewUpgrade on both counts, the list ends with enabled tiles only and gets
			// no show, hide or upgrade tiles.
			if (!(PermissionEnabledForStructure(Permission.ViewUpgrade) && PermissionEnabledForSubscription(Permission.ViewUpgrade)))
			{
				return;
			}

			var isStarter = _currentSubscription == BuildingProductType.StarterPackage;

			// Example: a StarterPackage user whose contacts tile is blocked by the subscription,
			// with showDisabledTiles true, gets the enabled tiles, then HidePremium, then the
			// contacts tile, then UpgradeToPremium. With showDisabledTiles false, the user gets
			// the enabled tiles and ShowPremium.
			if (showDisabledTiles)
			{
				_tiles.Add(new UnitTile
				{
					Title = isStarter ? Localization.HidePremium : Localization.HideProPremium,
					Type = TileType.HideDisabledTiles
				});

				_tiles.AddRange(unavailableTiles);

				_tiles.Add(new UnitTile
				{
					Title = isStarter ? Localization.UpgradeToPremium : Localization.UpgradeToProPremium,
					Type = TileType.Upgrade,
					Description = Localization.UpgradeDescription
				});

				return;
			}

			_tiles.Add(new UnitTile
			{
				Title = isStarter ? Localization.ShowPremium : Localization.ShowProPremium,
				Type = TileType.ShowDisabledTiles
			});
		}
	}
}
