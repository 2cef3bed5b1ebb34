/*
 * Answers the app's startup questions. It prepares the database and culture, and reports whether a
 * login exists, is active, has accepted the license and has logged in before, plus whether an app
 * update is available. HasLogin, IsActive and LoggedInOnce load the stored login on demand when
 * none is current.
 */
using System;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Service;
using Milanor.Common.Culture;
using Milanor.Common.Enums;

namespace Milanor.Building.App.ViewModel
{
    public class MainViewModel : BaseViewModel
    {
        private readonly IAppProperties _appProperties;

        private readonly ILoginService _loginService;

        private readonly ILocaleService _localeService;

        private readonly ISyncService _syncService;

        public MainViewModel(ILocaleService localeService,
                             IErrorService errorService,
                             IReadOnlyUserStoreService userStoreService,
                             IAppProperties appProperties,
                             ILoginService loginService,
                             ISyncService syncService) : base(errorService, userStoreService)
        {
            _loginService = loginService;
            _appProperties = appProperties;
            _localeService = localeService;
            _syncService = syncService;
        }

        public void Init()
        {
            _loginService.InitDatabase();
            // InitDatabase runs before HasLogin, which may call LoadLogin. With a login, that
            // login's culture is used; otherwise the device's language and country are used.
            if (HasLogin())
                CultureParser.SetDefaultCulture(CurrentLogin.GetCultureInfo());
            else
            {
                var language = _localeService.GetLanguageType();
                var country = _localeService.GetCountryType();
                try
                {
                    CultureParser.SetDefaultCulture(language, country);
                }
                catch
                {
                    // If the device's language and country cannot be applied, the default language
                    // with the United States is used instead.
                    CultureParser.SetDefaultCulture(LanguageType.Default, CountryType.UnitedStates);
                }
            }
        }

        public bool HasLogin()
        {
            if (CurrentLogin == null)
                _loginService.LoadLogin();
            return CurrentLogin != null;
        }

        public bool IsActivated()
        {
            // Unlike the checks around it, this does not load the login, so it returns false when
            // none is loaded yet.
            return CurrentLogin?.LicenseAgreed ?? false;
        }

        public bool IsActive()
        {
            if (CurrentLogin == null)
                _loginService.LoadLogin();
            return CurrentLogin?.Active ?? false;
        }

        public bool LoggedInOnce()
        {
            if (CurrentLogin == null)
                _loginService.LoadLogin();
            // The login is loaded only for its side effect; the answer comes from the app
            // properties, not from the login.
            return _appProperties.LoggedInOnce;
        }

        public async Task<UpdateType> CheckAppUpdate(string appIdentifier, string currentVersion)
        {
            return await _syncService.CheckAppUpdate(appIdentifier, currentVersion);
        }
    }
}
