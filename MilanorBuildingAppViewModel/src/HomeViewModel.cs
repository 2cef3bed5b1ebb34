/*
 * Backs the home screen. It reports which subscription products the current login has, starts a
 * sync, logs out, changes the password and gives the time of the last successful two-way sync.
 * Nothing is cached: each property asks the login or the app properties again on every read.
 */
using System;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.ViewModel
{
	public class HomeViewModel : BaseViewModel
    {
		private readonly IAppProperties _appProperties;
		private readonly ISyncService _syncService;
		private readonly ILoginService _loginService;

		public HomeViewModel(IAppProperties appProperties, ISyncService syncService, IErrorService errorService, IReadOnlyUserStoreService userStoreService, ILoginService loginService) : base(errorService, userStoreService)
		{
			_loginService = loginService;
			_appProperties = appProperties;
			_syncService = syncService;
		}

		public bool HasDemoSubscription
		{
			get { return CurrentLogin.CheckBusinessProduct(BuildingProductType.Demo); }
		}
		public bool HasLiteSubscription
		{
			get { return CurrentLogin.CheckBusinessProduct(BuildingProductType.Lite); }
		}
		public bool HasGoSubscription
		{
			get { return CurrentLogin.CheckBusinessProduct(BuildingProductType.Go); }
		}
		public bool HasProSubscription
		{
			get { return CurrentLogin.CheckBusinessProduct(BuildingProductType.Pro); }
		}
		public bool HasPremiumSubscription
		{
			get { return CurrentLogin.CheckBusinessProduct(BuildingProductType.Premium); }
		}

		/// <summary>
		/// Unlike Logout, errors here are not passed to HandleException and reach the caller as
		/// thrown. Progress reporting is optional.
		/// </summary>
		public async Task Sync(IProgress<SyncProgress> syncProgress = null)
		{
			await _syncService.Sync(syncProgress);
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

		/// <summary>
		/// Hashes the password, stores the hash on the current login, then hands the same hash to
		/// the login service. It runs synchronously and has no error handling.
		/// </summary>
		public void UpdatePassword(string password)
		{
		    var passwordHash = _loginService.CalculatePasswordSha1Hash(password);
            CurrentLogin.PasswordHash = passwordHash;
            _loginService.UpdatePassword(passwordHash);
        }

		public DateTime? LastSuccessfullSync
		{
			get { return _appProperties.LastSuccessfullTwoWaySync; }
		}
	}
}
