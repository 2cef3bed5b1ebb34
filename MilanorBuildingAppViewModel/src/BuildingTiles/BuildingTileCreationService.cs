/*
 * Builds the ordered list of menu tiles for one building or site. Create first stores the login,
 * subscription, open inspections and structure in fields. It then runs four steps that each read
 * or replace the shared tile list: add the default tiles with their permission flags, drop
 * disabled tiles and add show, hide and upgrade tiles, filter by structure type, and finally put
 * an intake tile at the front. Permission checks use the site id when the structure belongs to a
 * site, and subscription checks ask PermissionBusinessRules which permissions the current product
 * includes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.ViewModel.BuildingTiles
{
    public class BuildingTileCreationService : IBuildingTileCreationService
    {
        private readonly IProductsService _productsService;
        private readonly IReadOnlyUserStoreService _userStoreService;
        private readonly IInspectionService _inspectionService;
        private readonly IBuildingService _buildingService;

        /// <summary>
        /// Per-call state that Create fills and the private helpers read; each Create call
        /// overwrites it, so the helpers only make sense after Create has set it.
        /// </summary>
        private BuildingProductType _currentSubscription;
        private IAppLogin _currentLogin;
        private List<Inspection> _openInspections;
        private BuildingSummary _building;
        private List<BuildingTile> _tiles;

        public BuildingTileCreationService(IProductsService productsService,
            IReadOnlyUserStoreService userStoreService,
            IInspectionService inspectionService, IBuildingService buildingService)
        {
            _productsService = productsService;
            _userStoreService = userStoreService;
            _inspectionService = inspectionService;
            _buildingService = buildingService;
        }

        public List<BuildingTile> Create(BuildingSummary building, bool showDisabledTiles)
        {
            _currentLogin = _userStoreService.CurrentLogin;
            _currentSubscription = _productsService.GetCurrentSubscription();
            // Open inspections are fetched once here and split among the inspection tiles by type
            // in AddInspectionTile.
            _openInspections = _inspectionService.ListByBuilding(building.StructureId, true, true, true);
            _building = building;
            _tiles = new List<BuildingTile>();

            // The order matters: disabled tiles are removed before the structure filter, so the
            // subscription-disabled tiles re-added in HandleDisabledTiles still pass through that
            // filter. The intake tile is inserted last, so the filter never removes it and it
            // stays at index 0.
            AddDefaultTiles();
            HandleDisabledTiles(showDisabledTiles);
            FilterTilesOnSupportedStructureType();
            InsertIntakeTile();

            return _tiles;
        }

        /// <summary>
        /// Reads the store on each access, unlike _currentLogin, which holds the login captured at
        /// the start of Create.
        /// </summary>
        public IAppLogin CurrentLogin => _userStoreService.CurrentLogin;

        private void AddDefaultTiles()
        {
            _tiles.Add(new BuildingTile
            {
                SupportedStructureType = BuildingTileSupportedStructureType.SiteOnly,
                Title = Localization.BuildingList,
                Type = TileType.BuildingList
            });

            // Each call adds a building-only tile whose enabled flags come from the given
            // permission and whose open inspections are those of the given inspection type.
            AddInspectionTile(Permission.LaunchInspectionStrolling, InspectionType.Inspect, TileType.Inspect, Localization.InspectDescription, Localization.InspectDisabledDescription);
            AddInspectionTile(Permission.LaunchInspectionCheckUp, InspectionType.CheckUp, TileType.LaunchCheckUpInspection, Localization.CheckUpDescription, Localization.CheckUpDisabledDescription);
            AddInspectionTile(Permission.LaunchInspectionChecklist, InspectionType.Checklist, TileType.LaunchChecklistInspection, Localization.ChecklistDescription, Localization.ChecklistDisabledDescription);
            AddInspectionTile(Permission.LaunchInspectionQuickAudit, InspectionType.QuickAudit, TileType.LaunchQuickAuditInspection, Localization.QuickAuditDescription, Localization.QuickAuditDisabledDescription);
            AddInspectionTile(Permission.LaunchInspectionQuickAuditLite, InspectionType.QuickAuditLite, TileType.LaunchQuickAuditLiteInspection, Localization.ChecklistDescription, Localization.ChecklistDisabledDescription);
            AddInspectionTile(Permission.LaunchInspectionSystem, InspectionType.Systems, TileType.LaunchSystemsInspection, Localization.SystemsDescription, Localization.SystemsDisabledDescription);
            AddInspectionTile(Permission.LaunchInspectionJanitor, InspectionType.Janitor, TileType.LaunchJanitorInspection, Localization.JanitorDescription, Localization.JanitorDisabledDescription);
            AddInspectionTile(Permission.LaunchInspectionMeterReading, InspectionType.MeterReading, TileType.LaunchMeterInspection, Localization.MeterReadingDescription, Localization.MeterReadingDisabledDescription);

            _tiles.Add(new BuildingTile
            {
                SupportedStructureType = BuildingTileSupportedStructureType.BuildingOnly,
                Title = Localization.AddDirectIssueToBuilding,
                Type = TileType.AddDirectIssue
            });

            _tiles.Add(new BuildingTile
            {
                SupportedStructureType = BuildingTileSupportedStructureType.BuildingOnly,
                Title = Localization.IssueList,
                Type = TileType.Issues
            });

            // The contacts and documents tiles appear for buildings and sites alike and are gated
            // by their manage permission on both structure and subscription.
            _tiles.Add(new BuildingTile
            {
                SupportedStructureType = BuildingTileSupportedStructureType.BuildingOrSite,
                EnabledForStructure = PermissionEnabledForStructure(Permission.ManageContacts),
                EnabledForSubscription = PermissionEnabledForSubscription(Permission.ManageContacts),
                Title = Localization.Contacts,
                Description = Localization.ContactsDescription,
                DisabledDescription = Localization.ContactsDisabledDescription,
                Type = TileType.Contacts
            });

            _tiles.Add(new BuildingTile
            {
                SupportedStructureType = BuildingTileSupportedStructureType.BuildingOrSite,
                EnabledForStructure = PermissionEnabledForStructure(Permission.ManageDocuments),
                EnabledForSubscription = PermissionEnabledForSubscription(Permission.ManageDocuments),
                Title = Localization.Documents,
                Description = Localization.DocumentsDescriptionBuilding,
                DisabledDescription = Localization.DocumentsDisabledDescription,
                Type = TileType.Documents
            });

            _tiles.Add(new BuildingTile
            {
                SupportedStructureType = BuildingTileSupportedStructureType.BuildingOnly,
                Title = Localization.ViewLogbook,
                Type = TileType.ViewLogbook
            });

            // The units tile has no permission flags and is added only when the login has the
            // Units business product.
            if (CurrentLogin.CheckBusinessProduct(BuildingProductType.Units))
            {
                _tiles.Add(new BuildingTile
                {
                    SupportedStructureType = BuildingTileSupportedStructureType.BuildingOnly,
                    Title = Localization.UnitList,
                    Type = TileType.UnitList
                });
            }
        }

        /// <summary>
        /// Filters _openInspections to this inspection type, so the tile's indicator and its
        /// in-progress and scheduled lookups see only inspections of that type.
        /// </summary>
        private void AddInspectionTile(
            Permission permission, InspectionType inspectionType, TileType buildingTileType, string description, string disabledDescription)
        {
            _tiles.Add(new BuildingTile
            {
                SupportedStructureType = BuildingTileSupportedStructureType.BuildingOnly,
                EnabledForStructure = PermissionEnabledForStructure(permission),
                EnabledForSubscription = PermissionEnabledForSubscription(permission),
                Title = EnumTranslations.GetTranslation(inspectionType),
                Description = description,
                DisabledDescription = disabledDescription,
                Type = buildingTileType,
                InspectionType = inspectionType,
                OpenInspections = _openInspections.Where(i => i.Type == inspectionType).ToList()
            });
        }

        /// <summary>
        /// Checks the permission on the parent site when SiteStructureId is set, otherwise on the
        /// structure itself: a building with SiteStructureId 7 and StructureId 12 is checked
        /// against 7.
        /// </summary>
        private bool PermissionEnabledForStructure(Permission permission)
        {
            return _currentLogin.CheckPermission(permission, _building.SiteStructureId ?? _building.StructureId);
        }

        /// <summary>
        /// True when the current subscription product includes the permission, whatever the login
        /// or structure.
        /// </summary>
        private bool PermissionEnabledForSubscription(Permission permission)
        {
            return PermissionBusinessRules.AvailablePermissionsByProduct(_currentSubscription).Contains(permission);
        }

        private void FilterTilesOnSupportedStructureType()
        {
            IEnumerable<BuildingTile> tilesFiltered;
            // A building drops site-only tiles, a site drops building-only tiles, and any other
            // structure type keeps every tile.
            switch (_building.Type)
            {
                case StructureType.Building:
                    tilesFiltered = _tiles.Where(x => x.SupportedStructureType != BuildingTileSupportedStructureType.SiteOnly);
                    break;
                case StructureType.Site:
                    tilesFiltered = _tiles.Where(x => x.SupportedStructureType != BuildingTileSupportedStructureType.BuildingOnly);
                    break;
                default:
                    tilesFiltered = _tiles;
                    break;
            }

            // ToList builds a new list, so the later Insert changes this filtered list and not the
            // earlier one.
            _tiles = tilesFiltered.ToList();
        }

        private void InsertIntakeTile()
        {
            // The intake tile needs only the structure permission; no subscription check is made
            // for it.
            if (!PermissionEnabledForStructure(Permission.LaunchInspectionIntake))
                return;

            // && binds tighter than ||, so the tile is skipped for a non-site structure that
            // already has floors, or for a site with at least one linked building; a building with
            // no floors or a site with LinkedBuildings 0 gets it.
            if (_building.Type != StructureType.Site && _buildingService.GetBuildingFloors(_building.StructureId).Any() ||
                _building.Type == StructureType.Site && _building.LinkedBuildings > 0)
                return;

            // Inserted at index 0 so it is the first tile shown.
            _tiles.Insert(0, new BuildingTile
            {
                Title = EnumTranslations.GetTranslation(InspectionType.Intake),
                Description = Localization.IntakeDescription,
                Type = TileType.LaunchIntakeInspection,
                InspectionType = InspectionType.Intake
            });
        }

        private void HandleDisabledTiles(bool showDisabledTiles)
        {
            // Subscription-disabled tiles are set aside before the removal so they can be shown
            // again below; tiles disabled only by the structure permission are dropped for good.
            List<BuildingTile> disabledTiles = _tiles
                .Where(x => x.EnabledForSubscription == false)
                .ToList();
            _tiles = _tiles.Where(x => x.Enabled).ToList();

            // Without UpdateBuilding on both structure and subscription, no show, hide or upgrade
            // tile is added and disabled tiles stay hidden.
            if (!PermissionEnabledForStructure(Permission.UpdateBuilding) ||
                !PermissionEnabledForSubscription(Permission.UpdateBuilding))
                return;

            // Only chooses between the two title variants of the toggle and upgrade tiles.
            bool isProPremiumSubscription = _currentSubscription == BuildingProductType.PremiumResidential;

            // When shown, the list ends with the hide toggle, then the subscription-disabled
            // tiles, then an upgrade tile; otherwise it ends with only the show toggle.
            if (showDisabledTiles)
            {
                _tiles.Add(new BuildingTile
                {
                    Title = isProPremiumSubscription ? Localization.HidePremium : Localization.HideProPremium,
                    Type = TileType.HideDisabledTiles
                });

                _tiles.AddRange(disabledTiles);

                _tiles.Add(new BuildingTile()
                {
                    Title = isProPremiumSubscription ? Localization.UpgradeToPremium : Localization.UpgradeToProPremium,
                    Type = TileType.Upgrade,
                    Description = Localization.UpgradeDescription
                });
            }
            else
            {
                _tiles.Add(new BuildingTile()
                {
                    Title = isProPremiumSubscription ? Localization.ShowPremium : Localization.ShowProPremium,
                    Type = TileType.ShowDisabledTiles
                });
            }
        }
    }
}
