/*
 * Asks the login service whether the server now reports the account as activated and, only when it
 * does, runs a full sync before returning that answer; it also offers logout. Both operations turn
 * any exception into the one built by the base class's HandleException and throw that instead.
 */
using System;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Translations;
using Milanor.Building.Common.Model;


namespace Milanor.Building.App.ViewModel
{
    public class AccountNotActivatedViewModel: BaseViewModel
    {
        private readonly ILoginService _loginService;
        private readonly ISyncService _syncService;

        public AccountNotActivatedViewModel(ISyncService syncService, IErrorService errorService, IReadOnlyUserStoreService userStoreService, ILoginService loginService) : base(errorService, userStoreService)
        {
            _loginService = loginService;
            _syncService = syncService;
            Title = Localization.Welcome;
        }

        public async Task<bool> CheckIfAccountIsActivatedOnServer(IProgress<SyncProgress> syncProgress = null)
        {
            try
            {
                var success =  await _loginService.CheckIfAccountIsActivatedOnServer();

                // A false answer returns at once without syncing. A failing sync surfaces as an
                // exception, not as a false result.
                if(success)
                    await _syncService.Sync(syncProgress);

                return success;

            }
            catch (Exception ex)
            {
                throw HandleException(ex, "Failed loading AccountNotActivated ViewModel");
            }
        }

        public async Task LogOut()
        {
            try
            {
                await _loginService.LogOut();
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed logout on AccountNotActivated ViewModel");
            }
        }
    }
}
