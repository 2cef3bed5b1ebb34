using System;
using Milanor.Building.App.DAL;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;

namespace Milanor.Building.App.ViewModel;

/// <summary>
/// Decides which tabs the current login may see, and can recover a login whose id was not loaded.
/// </summary>
public class TabBarViewModel : BaseViewModel
{
    private readonly IBuildingService _buildingService;
    private readonly ILoginService _loginService;
    public TabBarViewModel(IBuildingService buildingService, ILoginService loginService, IErrorService errorService, IReadOnlyUserStoreService userStoreService) : base(errorService, userStoreService)
    {
        _buildingService = buildingService;
        _loginService = loginService;
    }

    /// <summary>
    /// The building service is queried on every read. This requires CurrentLogin and its Id to be
    /// present, or the non-null uses throw.
    /// </summary>
    public bool CanViewInspectionsTab => _buildingService.AnyAvailableBuildings(CurrentLogin!.Id!.Value);

    public bool CanViewBuildings => CurrentLogin!.CheckPermission(Permission.Buildings);
    public bool CanViewUnits => CurrentLogin!.CheckBusinessProduct(BuildingProductType.Units);

    [Obsolete("Workaround for a bug on Android where loginid is not loaded after logging in.")]
    public void LoadLoginId()
    {
        // When the login or its id is missing, the login is reloaded and checked again. If it is
        // still missing, this throws. Otherwise, the recovery is reported through HandleException,
        // whose result is not thrown here, so the caller continues normally.
        if (CurrentLogin is not { Id: not null })
        {
            _loginService.LoadLogin();
            if (CurrentLogin is not { Id: not null })
            {
                throw new MilanorBuildingException($"Failed to reload LoginId for username '{CurrentLogin?.Username}'");
            }
            HandleException(new MilanorBuildingException($"CurrentLogin.LoginId was null, reloaded it from database. Id: '{CurrentLogin.Id}'"));
        }
    }
}
