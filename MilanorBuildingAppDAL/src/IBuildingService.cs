/*
 * Declares building and site operations: creating sites and buildings, listing buildings by login,
 * by site or for inspection, reading floors and documents, duplicating a building structure and
 * renaming a site.
 */
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface IBuildingService
    {
        Task<BuildingSummary> CreateSite(Address address);
        List<BuildingSummary> List(int loginId);
        List<BuildingSummary> GetBuildingsForInspection(int loginId);
        List<BuildingSummary> GetBuildingsFromSite(int siteStructureId);
        List<Structure> GetBuildingFloors(int buildingStructureId);
        IEnumerable<BuildingDocumentDetails> GetDocuments(int buildingId);
        bool AnyAvailableBuildings(int loginId);
        /// <summary>
        /// Buildings are addressed here by their root structure id.
        /// </summary>
        BuildingSummary Get(int rootStructureId);
        /// <summary>
        /// The site id may be null and the reference defaults to null.
        /// </summary>
        Task<BuildingSummary> Create(int? siteStructureId, Address address, string reference = null);
        Task DuplicateBuildingStructure(int structureId);
        BuildingSummary UpdateSiteName(int siteId, string siteName);
    }
}
