/*
 * Backs a building's documents page. It fetches the building's document details through the
 * building service on a background thread and resolves a server URL for a document's multimedium.
 * Fetch failures go through HandleException and are rethrown; the URL lookup has no such wrapping.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.ViewModel
{
    public class BuildingDocumentsViewModel : BaseViewModel
    {
        private readonly IBuildingService _buildingService;
        private readonly IMultimediumService _multimediumService;

        public BuildingDocumentsViewModel(IErrorService errorService, IBuildingService buildingService, IReadOnlyUserStoreService userStoreService, IMultimediumService multimediumService) : base (errorService, userStoreService)
        {
            _buildingService = buildingService;
            _multimediumService = multimediumService;

            //Used for the Title of this page
            Title = Localization.Documents;
        }

        public async Task<IEnumerable<BuildingDocumentDetails>> GetDocuments(int buildingId)
        {
            try
            {
                // The task is awaited here, so exceptions from the service reach the catch block
                // below.
                return await System.Threading.Tasks.Task.Run(() => _buildingService.GetDocuments(buildingId));
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Error getting building documents for buildingId {buildingId}");
            }
        }

        public string GetServerUrlForMultimedium(IMultimedium documentMultimedium)
        {
            return _multimediumService.GetUrlOnServer(documentMultimedium);
        }
    }
}
