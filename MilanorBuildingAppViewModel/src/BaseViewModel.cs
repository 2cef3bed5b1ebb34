/*
 * Shared base for the view models: it keeps the error service and the read-only user store,
 * exposes the current login for permission and subscription checks, and starts Title as an empty
 * string for subclasses to set.
 */
using System;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;

namespace Milanor.Building.App.ViewModel
{
    public abstract class BaseViewModel
    {
        private readonly IErrorService _errorService;
        private readonly IReadOnlyUserStoreService _userStoreService;

        public string Title { get; protected set; }


        protected BaseViewModel(IErrorService errorService, IReadOnlyUserStoreService userStoreService)
        {
            _errorService = errorService;
            _userStoreService = userStoreService;
            Title = string.Empty;
        }

        public bool HasSubscription(BuildingProductType buildingProductType)
        {
            return CurrentLogin.CheckBusinessProduct(buildingProductType);
        }

        public IAppLogin CurrentLogin => _userStoreService.CurrentLogin;

        /// <summary>
        /// Returns the exception built by the error service rather than throwing it, so callers
        /// write throw HandleException(...).
        /// </summary>
        public MilanorBuildingException HandleException(Exception exception, string additionalInfo = null)
        {
            return _errorService.HandleException(exception, additionalInfo);
        }
    }
}
