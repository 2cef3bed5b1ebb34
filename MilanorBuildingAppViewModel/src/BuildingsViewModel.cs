/*
 * Loads the buildings visible to the current user, or those on one site, and keeps a text-filtered
 * copy for display. LoadAsync fills Buildings, sorted by label, and resets FilteredBuildings to
 * the full set. FilterBuildings then narrows FilteredBuildings from Buildings, so it needs a prior
 * load. The same FilteredBuildings list instance is kept and refilled in place throughout. Other
 * methods create a building on a site from the site's address, or ask the service to duplicate a
 * structure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.ViewModel
{
    public class BuildingsViewModel : BaseViewModel
    {
        private readonly IBuildingService _buildingService;

        /// <summary>
        /// Remembers which scope the last load used: null means all buildings for the login,
        /// otherwise one site.
        /// </summary>
        private int? _siteStructureId;

        public List<BuildingSummary> Buildings { get; private set; }

        public List<BuildingSummary> FilteredBuildings { get; private set; }

        /// <summary>
        /// Checked against the current login's permissions each time it is read.
        /// </summary>
        public bool CanAddBuilding => CurrentLogin.CheckPermission(Permission.Create_locations);

        public BuildingsViewModel(IBuildingService buildingService,
                                  IErrorService errorService,
                                  IReadOnlyUserStoreService userStoreService)
            : base(errorService, userStoreService)
        {
            _buildingService = buildingService;
            Title = Localization.Buildings;
            // Created once here and only cleared and refilled afterwards, so a reference taken by
            // a view stays current.
            FilteredBuildings = new List<BuildingSummary>();
        }

        /// <summary>
        /// Loads the buildings.
        /// </summary>
        /// <returns>The buildings.</returns>
        /// <param name="siteStructureId">Site structure identifier.</param>
        public async Task LoadAsync(int? siteStructureId = null)
        {
            try
            {
                await Task.Run(() =>
                {
                    _siteStructureId = siteStructureId;
                    if (_siteStructureId == null)
                    {
                        // With no site, the buildings listed are those tied to the current login's
                        // id.
                        Buildings = _buildingService.List(CurrentLogin.Id.Value);
                        Title = Localization.Buildings;
                    }
                    else
                    {
                        Buildings = _buildingService.GetBuildingsFromSite(_siteStructureId.Value);

                        var building = _buildingService.Get(_siteStructureId.Value);

                        // For a site, the title names the site by its residence or address.
                        Title = string.Format(Localization.BuildingsOnSite, building.Address.ResidenceOrAddress());
                    }

                    Buildings = Buildings.OrderBy(b => b.Label).ToList();

                    FilteredBuildings.Clear();
                    // A reload drops any earlier text filter and shows every loaded building
                    // again.
                    FilteredBuildings.AddRange(Buildings);
                });
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "Failed Retrieving BuildingSummary List");
            }
        }
        /// <summary>
        /// Adds the building to site.
        /// </summary>
        /// <returns>The building to site.</returns>
        /// <param name="siteStructureId">Site structure identifier.</param>
        public async Task<BuildingSummary> AddBuildingToSiteAsync(int siteStructureId)
        {
            try
            {
                //Determine address from site
                var existingSiteAddress = _buildingService.Get(siteStructureId).Address;

                // The site's address is copied with its label cleared, so the new building takes
                // the site's location without the site's label.
                var address = new Address(existingSiteAddress)
                {
                    Label = null
                };

                return await _buildingService.Create(siteStructureId, address);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed adding building with siteStructureId:'{siteStructureId}'");
            }
        }

        /// <summary>
        /// Filters the buildings.
        /// </summary>
        /// <param name="text">Text to match against building label and reference.</param>
        public void FilterBuildings(string text)
        {
            // A null text leaves the current filtered list untouched; an empty string keeps every
            // building that has a non-empty label or reference.
            if (text == null)
                return;

            FilteredBuildings.Clear();
            // A building is kept if its lowercased label or its lowercased reference contains the
            // text; empty fields never match.
            FilteredBuildings.AddRange(Buildings.Where(b =>
            (!string.IsNullOrEmpty(b.Label) && b.Label.ToLower().Contains(text)) ||
            (!string.IsNullOrEmpty(b.Reference) && b.Reference.ToLower().Contains(text))).ToList());
        }

        public async Task CopyStructure(int structureId)
        {
            await _buildingService.DuplicateBuildingStructure(structureId);
        }

        public async Task CopySiteStructure(int siteId)
        {
            // Passes the site id to the same duplication call that CopyStructure uses.
            await _buildingService.DuplicateBuildingStructure(siteId);
        }
    }
}
