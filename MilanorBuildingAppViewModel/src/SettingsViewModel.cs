/*
 * Serves the settings screen by passing feedback, logout and database upload to their services.
 * Logout and upload failures are wrapped through HandleException. It also exposes the device name,
 * an optional custom device name, and a version string, all read from the app properties.
 */
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using System;
using System.Threading.Tasks;

namespace Milanor.Building.App.ViewModel;

public class SettingsViewModel : BaseViewModel
{
    private readonly IFeedbackService _feedbackService;
    private readonly IRecoveryService _recoveryService;
    private readonly IAppProperties _appProperties;
    private readonly ILoginService _loginService;

    public SettingsViewModel(IFeedbackService feedbackService, 
        IAppProperties appProperties,
        IErrorService errorService, 
        IReadOnlyUserStoreService userStoreService, 
        IRecoveryService recoveryService, 
        ILoginService loginService)
        : base(errorService, userStoreService)
    {
        _loginService = loginService;
        _feedbackService = feedbackService;
        _recoveryService = recoveryService;
        _appProperties = appProperties;
    }

    /// <summary>
    /// Unlike the other actions, this is not wrapped, so service exceptions reach the caller
    /// unchanged.
    /// </summary>
    public async Task<bool> SendFeedback(string feedback, string deviceInformation)
    {
        return await _feedbackService.SendFeedback(feedback, deviceInformation);
    }

    public async Task Logout()
    {
        try
        {
            await _loginService.LogOut();
        }
        catch (Exception e)
        {
            throw HandleException(e, "Failed logging out");
        }
    }

    public async Task UploadDb()
    {
        try
        {
            await _recoveryService.UploadDatabase();
        }
        catch (Exception e)
        {
            throw HandleException(e, "Failed to upload database.");
        }
    }

    public string DeviceName => _appProperties.GetAppInfo().DeviceName;

    /// <summary>
    /// An empty value, or one equal to the system device name, is stored as null, so null always
    /// means that the default name is in use. For example, setting the custom name to the current
    /// DeviceName clears it. The property is written only when the value actually changes.
    /// </summary>
    public string? CustomDeviceName
    {
        get => _appProperties.CustomDeviceName;
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                value = null;
            }

            if (value?.Equals(DeviceName) == true)
            {
                value = null;
            }

            if (_appProperties.CustomDeviceName != value)
            {
                _appProperties.CustomDeviceName = value;
            }
        }
    }

    /// <summary>
    /// The result has the form "{AppVersion} / {BuildNumber}". Outside production, " / " and the
    /// server type name are appended. The connection settings are fetched twice for this.
    /// </summary>
    public string GetVersionInfo()
    {
        var appInfo = _appProperties.GetAppInfo();
        var appVersion = appInfo.AppVersion;
        var buildNumber = appInfo.BuildNumber;
        var versionInfo = $"{appVersion} / {buildNumber}";
        if (_appProperties.GetConnections().ServerType != Milanor.Building.Common.Enums.ServerType.Production)
        {
            versionInfo += $" / {_appProperties.GetConnections().ServerType}";
        }
        return versionInfo;
    }
}
