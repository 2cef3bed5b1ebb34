/*
 * Replaces the server login with a local one: any username and password are accepted after the
 * previous session is logged out. The new login is stored in the local database and made the
 * current login.
 */
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Service;
using Milanor.Common.Enums;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL.Mocks
{
    internal class LocalMockLoginService : LoginService
    {
        /// <summary>
        /// The constructor takes the network client before the permissions service but hands them
        /// to the base in a different order.
        /// </summary>
        public LocalMockLoginService(IAppProperties appProperties, IAppConnectivity appConnectivity, IBuildingDatabase database, INetworkClientService networkClientService, IPermissionsService permissionsService, IProductsService productsService, IErrorService errorService) : base(appProperties, appConnectivity, database, permissionsService, productsService, networkClientService, errorService)
        {
        }

        public override async Task<ErrorType> DoLogin(string username, string password)
        {
            // The old session is logged out before the new login is stored and made current.
            await LogOut();
            // The given password is stored as the password hash unchanged, with German language,
            // Swiss country and licence agreement fixed.
            var login = new Login() { Username = username, PasswordHash = password, Language = LanguageType.German, Country = CountryType.Switzerland, LicenseAgreed = true };
            Database.Insert<Login>(login);
            // Set as current only after the insert, so the current login is the stored row.
            Database.SetCurrentLogin(login);
            // Always reports success; no credential is checked.
            return ErrorType.None;
        }
    }
}
