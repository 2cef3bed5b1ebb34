/*
 * Backs the login screen: it validates the entered username and password, signs in and syncs, and
 * turns the outcome into an ErrorMessageResult. A matching pair of switch credentials instead
 * toggles whether the server may be changed. ChangeServer checks that flag before wiping the local
 * database and switching the server type. The view model also offers logout, a password reset for
 * a valid username, and version and server labels for display.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using Milanor.Building.Common.Validation;
using Milanor.Common.Enums;

namespace Milanor.Building.App.ViewModel
{
    public class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// Entering this username with the matching password below does not log in; DoLogin treats
        /// it as a request to toggle server switching.
        /// </summary>
        private static readonly string SwitchServerUserName = "switch@server-switch.example";

        private static readonly string SwitchServerPassword = "<SWITCH_SERVER_PASSWORD>";

        /// <summary>
        /// Held only on this view model instance. It starts false and is flipped by the switch
        /// credentials.
        /// </summary>
        private bool _isServerChangeAllowed;

        public string Username { get; set; }

        public string Password { get; set; }

        public bool IsServerChangeAllowed
        {
            get => _isServerChangeAllowed;

            set => _isServerChangeAllowed = value;
        }

        private readonly ILoginService _loginService;

        private readonly IAppProperties _appProperties;

        private readonly ISyncService _syncService;

        private ValidationRules _validationRules;

        public LoginViewModel(ISyncService syncService,
                              IErrorService errorService,
                              IReadOnlyUserStoreService userStoreService,
                              IAppProperties appProperties,
                              ILoginService loginService) :
            base(errorService, userStoreService)
        {
            _loginService = loginService;
            _appProperties = appProperties;
            _syncService = syncService;
            Title = Localization.Welcome;
            // Prefills the username from the stored login when there is one.
            Username = CurrentLogin?.Username;
        }

        public ValidationResult Validate()
        {
            return ValidationRules.Validate(true);
        }

        public ValidationRules ValidationRules
        {
            get
            {
                // The rules are built lazily once and then reused. Each rule reads Username or
                // Password through a delegate, so later edits are seen at validation time.
                if (_validationRules == null)
                {
                    var validationRules = new ValidationRules();
                    validationRules.Add(new EmailValidationRule(ValidationRuleType.Username.ToString(), () => Username, true));
                    validationRules.Add(new StringValidationRule(ValidationRuleType.Password.ToString(), () => Password, true));
                    _validationRules = validationRules;
                }

                return _validationRules;
            }
        }

        public async Task<ErrorMessageResult> DoLogin(IProgress<SyncProgress> syncProgress = null)
        {
            var returnCode = ErrorType.Invalid;
            // Both the username comparison and the password comparison ignore case. A null
            // username or password skips this branch.
            if (Username?.Equals(SwitchServerUserName, StringComparison.InvariantCultureIgnoreCase) ?? false)
                if (Password?.Equals(SwitchServerPassword, StringComparison.InvariantCultureIgnoreCase) ?? false)
                {
                    // Each match flips the flag, so entering the pair twice disables switching
                    // again. The fields are cleared before ServerSwitched is returned.
                    IsServerChangeAllowed = !IsServerChangeAllowed;
                    Username = null;
                    Password = null;
                    return new ErrorMessageResult
                           {
                               Code = ErrorType.ServerSwitched,
                               LocalizedMessage = IsServerChangeAllowed ? "Server switch enabled\nYou can now switch servers, by tapping the servername on the left bottom." : "!!Server switch disabled"
                           };
                }

            try
            {
                await Task.Run(async () =>
                               {
                                   // Failed validation is raised as a plain exception, so the
                                   // catch below turns it into ErrorType.Invalid.
                                   if (!ValidationRules.Validate(false).IsValid)
                                       throw new Exception("no valid");
                                   returnCode = await _loginService.DoLogin(Username, Password);
                                   // Sync follows only a successful login; any other code is
                                   // returned without syncing or logging out.
                                   if (returnCode == ErrorType.Success)
                                       await _syncService.Sync(syncProgress);
                               });
            }
            catch (Exception exception)
            {
                var e = exception as MilanorBuildingException;
                // A MilanorBuildingException supplies its own error type. Any other exception maps
                // to Invalid and is also passed to HandleException, whose result is not thrown.
                returnCode = e?.Type ?? ErrorType.Invalid;

                if (e == null)
                    HandleException(exception, $"Failed logging in with Username:'{Username}'");

                // Errors from ErrorSync are swallowed so that ForceLogout still runs. An error
                // from ForceLogout itself escapes DoLogin.
                try
                {
                    await _syncService.ErrorSync();
                }
                catch (Exception)
                {
                }

                await _loginService.ForceLogout();
            }

            return ErrorMessageResult.InitializeMessageFromErrorCode(returnCode);
        }

        public async Task LogOut()
        {
            try
            {
                await _loginService.LogOut();
            }
            catch (Exception exception)
            {
                throw HandleException(exception, "Failed logging out");
            }
        }

        public async Task<ValidationResult> ForgotPassword()
        {
            try
            {
                // Only the username rule is checked, so no password is needed to request a reset.
                // The service is called only when that rule passes.
                var validationRule = ValidationRules.Rules.FirstOrDefault(v => v.Key == ValidationRuleType.Username.ToString());
                var validationResult = validationRule.Validate(true);
                if (validationResult.IsValid)
                    await _loginService.ForgotPassword(Username);

                return validationResult;
            }
            catch (Exception exception)
            {
                throw HandleException(exception, "Failed to reset password");
            }
        }

        public string GetBuildInfo()
        {
            var buildInfo = _appProperties.GetAppInfo();
            // For a "Live" build only the version is shown. Any other build type, for example
            // "Beta", is appended in parentheses after it.
            if (buildInfo.BuildType.Equals("Live"))
                return $"{Localization.AppVersion}: {buildInfo.AppVersion}";
            return $"{Localization.AppVersion}: {buildInfo.AppVersion} ({buildInfo.BuildType})";
        }

        public string GetServerDetails()
        {
            var server = _appProperties.ServerType;
            return $"Server:'{server}'";
        }

        public async Task ChangeServer(ServerType server)
        {
            // When switching is not allowed this returns without doing anything. Otherwise the
            // local database is cleared before the new server type is stored.
            if (IsServerChangeAllowed)
                await Task.Run(() =>
                               {
                                   _loginService.ClearDatabase(false);
                                   _appProperties.ServerType = server;
                               });
        }
    }
}
