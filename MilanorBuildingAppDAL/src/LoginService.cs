/*
 * Manages the app's single local login against the server's account endpoints: login,
 * registration, activation checks, password reset requests and logout. Each network call builds a
 * new WebApiService from app properties and the shared HTTP handler, then mirrors the result into
 * the local database and sets that row as the database's current login. DoLogin and DoRegister
 * call LogOut first, which contacts the server and then clears local data through ForceLogout, so
 * both need a connection. LoadLogin restores the current login at startup, then fills its
 * permissions, business products and culture.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Milanor.Building.App.Model;
using Milanor.Building.App.DAL.WebApi;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Service;
using Milanor.Common.Culture;
using Milanor.Common.Enums;

namespace Milanor.Building.App.DAL
{
    /// <summary>
    /// The session it tracks lives on the database object from BaseService, through CurrentLogin
    /// and CurrentLoginId, which every method here reads or replaces.
    /// </summary>
    internal class LoginService : BaseService, ILoginService
    {
        private readonly IAppProperties _appProperties;
        private readonly IAppConnectivity _appConnectivity;
        private readonly IPermissionsService _permissionsService;
        private readonly IProductsService _productsService;
        private readonly INetworkClientService _networkClientService;

        public LoginService(IAppProperties appProperties, IAppConnectivity appConnectivity, IBuildingDatabase database, IPermissionsService permissionsService, IProductsService productsService, INetworkClientService networkClientService, IErrorService errorService) : base(database, errorService)
        {
            _appProperties = appProperties;
            _appConnectivity = appConnectivity;
            _permissionsService = permissionsService;
            _productsService = productsService;
            _networkClientService = networkClientService;
        }

        /// <summary>
        /// Returns the server's code instead of throwing for rejected credentials; only a missing
        /// connection throws, and it does so before any local data is touched. The password is
        /// hashed once, and that hash, not the plain text, is sent as the credential and stored on
        /// the local row.
        /// </summary>
        public virtual async Task<ErrorType> DoLogin(string username, string password)
        {
            if (!_appConnectivity.TestConnection(_appProperties.BaseApiLink))
                throw new MilanorBuildingException("No connection", errorType: ErrorType.ConnectivityError, severityType: SeverityType.Warning);

            await LogOut();

            string passwordHash = CalculatePasswordSha1Hash(password);

            var webApiService = new WebApiService(_appProperties.GetAppInfo(), null, _networkClientService.GetHttpClientHandler(), true);
            webApiService.SetCredentials(username, passwordHash);
            var loginResponse =
                await webApiService.Get<LoginServiceResponse<Login>>(_appProperties.BaseApiLink + "account/login");

            if (loginResponse.Code == ErrorType.Ok)
            {
                var login = loginResponse.Login;
                login.PasswordHash = passwordHash;
                // A server id that differs from the stored current id means a different account,
                // so local data is wiped before inserting; the same id keeps the data and updates
                // the row in place.
                if (login.Id != Database.CurrentLoginId)
                {
                    Database.ClearDatabase();
                    Database.Insert(login);
                }
                else
                {
                    Database.Update<Login>(login);
                }

                Database.SetCurrentLogin(Database.Get<Login>(login.Id.Value, false));
                // Set only on success; the rejection branch below leaves it unchanged.
                _appProperties.LoggedInOnce = true;
            }
            else if (loginResponse.Code == ErrorType.InvalidPassword || loginResponse.Code == ErrorType.InvalidUsername
                     || loginResponse.Code == ErrorType.AccountNotActivated || loginResponse.Code == ErrorType.AccountNotActivatedInService)
            {
                // Rejected or not-yet-activated logins are still kept as a placeholder row with id
                // -1, so the username and hash persist and become current;
                // CheckIfAccountIsActivatedOnServer later retries with them. Any other response
                // code stores nothing.
                var login = new Login { Username = username, PasswordHash = passwordHash, Id = -1 };
                // Reuses an existing -1 row, so repeated failed attempts update one placeholder
                // instead of inserting another.
                var alreadyExistingLogin = Database.Table<Login>().FirstOrDefault(e => e.Id == login.Id.Value);
                if (alreadyExistingLogin != null)
                {
                    alreadyExistingLogin.Username = login.Username;
                    alreadyExistingLogin.PasswordHash = login.PasswordHash;
                    Database.Update<Login>(alreadyExistingLogin);
                }
                else
                {
                    Database.Insert(login);
                }
                Database.SetCurrentLogin(Database.Get<Login>(login.Id.Value, false));
            }

            return loginResponse.Code;
        }

        /// <summary>
        /// Completes without a result; any failure after the connection check reaches the caller as
        /// the exception HandleException returns.
        /// </summary>
        public async Task ForgotPassword(string username)
        {
            if (!_appConnectivity.TestConnection(_appProperties.BaseApiLink))
                throw new MilanorBuildingException("No connection", errorType: ErrorType.ConnectivityError, severityType: SeverityType.Warning);

            try
            {
                var forgotPasswordRequest = new ForgotPasswordServiceRequest { Username = username };
                var webApiService = new WebApiService(_appProperties.GetAppInfo(), null, _networkClientService.GetHttpClientHandler(), true);
                ServiceResponse response =
                    await webApiService.Post<ServiceResponse>(_appProperties.BaseApiLink + "account/ForgotPassword", forgotPasswordRequest);
            }
            catch (Exception exception)
            {
                throw HandleException(exception, "Failed to request new password (forgotpassword)");
            }
        }

        /// <summary>
        /// Unlike the other server calls, a missing connection is reported and returned as
        /// ConnectivityError instead of being thrown.
        /// </summary>
        public async Task<ErrorType> DoRegister(Login login)
        {
            if (!_appConnectivity.TestConnection(_appProperties.BaseApiLink))
            {
                HandleException(new MilanorBuildingException("No connection to register", errorType: ErrorType.ConnectivityError, severityType: SeverityType.Warning));
                return ErrorType.ConnectivityError;
            }
                

            try
            {
                await LogOut();
                var registerResponseCode = ErrorType.Undefined;
                // The request and the local insert run on the thread pool; the response code is
                // captured in the closure and returned after the await.
                await Task.Run(async () =>
                {
                    var webApiService = new WebApiService(_appProperties.GetAppInfo(), null, _networkClientService.GetHttpClientHandler(), true);
                    var registerResponse =
                        await webApiService.Post<RegisterServiceResponse<Login>>(_appProperties.BaseApiLink + "account/register", login);

                    if (registerResponse.Code == ErrorType.Ok)
                    {
                        login.Id = -1; //Set login id to -1 for current logged in login (which we are registering)
                        Database.Insert(login);
                        Database.SetCurrentLogin(Database.Get<Login>(login.Id.Value, false));
                    }
                    else
                    {
                        // A rejected registration is reported but not thrown, so callers still
                        // receive the server's code below.
                        HandleException(
                            new MilanorBuildingException(
                                $"Failed to register on milanor server with username:'{login?.Username}' responseCode:'{registerResponse?.Code}'"));
                    }

                    registerResponseCode = registerResponse.Code;
                });

                return registerResponseCode;
            }
            catch (Exception exception)
            {
                throw HandleException(exception, "Failed registering login with username:'" + login?.Username + "'");
            }
        }

        /// <summary>
        /// Re-sends the stored username and hash to the login endpoint. Ok returns true and records
        /// the server's account, rejection or non-activation codes return false, and any other code
        /// throws. It needs a current login to read the credentials from.
        /// </summary>
        public async Task<bool> CheckIfAccountIsActivatedOnServer()
        {
            if (!_appConnectivity.TestConnection(_appProperties.BaseApiLink))
                throw new MilanorBuildingException("No connection", errorType: ErrorType.ConnectivityError, severityType: SeverityType.Warning);

            try
            {
                var webApiService = new WebApiService(_appProperties.GetAppInfo(), null, _networkClientService.GetHttpClientHandler(), true);
                webApiService.SetCredentials(Database.CurrentLogin.Username, Database.CurrentLogin.PasswordHash);

                var loginResponse = await webApiService.Get<LoginServiceResponse<Login>>(_appProperties.BaseApiLink + "account/login");
                if (loginResponse.Code == ErrorType.Ok)
                {
                    var login = loginResponse.Login;
                    // For example, when the current row is the -1 placeholder written by DoLogin
                    // or DoRegister, that row is deleted and the server's record is inserted in
                    // its place, carrying the locally kept hash.
                    if (Database.CurrentLoginId != login.Id)
                    {
                        Database.Delete<Login>(Database.CurrentLoginId.Value);
                        login.PasswordHash = Database.CurrentLogin.PasswordHash;
                        Database.Insert(login);
                    }
                    else
                    {
                        Database.Update<Login>(login);
                    }

                    Database.SetCurrentLogin(Database.Get<Login>(login.Id.Value, false));
                    _appProperties.LoggedInOnce = true;
                    return true;
                }

                if (loginResponse.Code == ErrorType.InvalidPassword || loginResponse.Code == ErrorType.InvalidUsername
                    || loginResponse.Code == ErrorType.AccountNotActivated || loginResponse.Code == ErrorType.AccountNotActivatedInService)
                {
                    return false;
                }

                // This throw is inside the try, so the catch below also passes it through
                // HandleException.
                throw new MilanorBuildingException(
                    $"Failed to check if login is activated on milanor server with username:'{Database.CurrentLogin.Username}', responseCode:{loginResponse?.Code}");
            }
            catch (Exception exception)
            {
                throw HandleException(exception, "Failed to check if login is activated on milanor server with username:'" + Database.CurrentLogin.Username + "'");
            }
        }

        /// <summary>
        /// The connection check sits inside the try, so a missing connection also reaches the
        /// caller wrapped by HandleException. The server is told about the logout only when a
        /// current login exists, but the local data is cleared either way.
        /// </summary>
        public async Task LogOut()
        {
            try
            {
                if (!_appConnectivity.TestConnection(_appProperties.BaseApiLink))
                    throw new MilanorBuildingException("No connection", errorType: ErrorType.ConnectivityError, severityType: SeverityType.Warning);

                if (Database.CurrentLogin != null)
                {
                    // Unlike the login calls, this client is built from the current login instead
                    // of from explicit credentials.
                    var webApiService = new WebApiService(_appProperties.GetAppInfo(), Database.CurrentLogin, _networkClientService.GetHttpClientHandler(), true);
                    await webApiService.Get<ServiceResponse>(_appProperties.BaseApiLink + "account/logout",true);
                }

                await ForceLogout();
            }
            catch (Exception exception)
            {
                throw HandleException(exception, "Failed app logout");
            }
        }

        /// <summary>
        /// The current login is the single row with a stored password hash; SingleOrDefault throws
        /// if more than one row has a hash, so this depends on at most one row carrying one.
        /// </summary>
        public void LoadLogin()
        {
            Database.SetCurrentLogin(Database.Table<Login>().SingleOrDefault(l => l.PasswordHash != null));

            //Backward compatibility with previously stored credentials
            if (Database.CurrentLogin == null)
            {
                // Credentials held in app properties are moved onto the matching Login row, and
                // the lookup is then repeated. They are deleted whenever both values exist, even
                // if no row with that id was found.
                var loginId = _appProperties.GetBackwardsCompatibleLoginId();
                var loginPasswordHash = _appProperties.GetBackwardsCompatibleLoginPasswordHash();

                if (loginId != null && loginPasswordHash != null)
                {
                    Login oldLogin = Database.Get<Login>(loginId.Value, false);
                    if (oldLogin != null)
                    {
                        oldLogin.PasswordHash = loginPasswordHash;
                        Database.Update<Login>(oldLogin);
                        Database.SetCurrentLogin(Database.Table<Login>().SingleOrDefault(l => l.PasswordHash != null));
                    }

                    _appProperties.DeleteBackwardsCompatibleCredentials();
                }
                // Reported at Info level every time the first lookup finds no login, whether or
                // not any credentials were moved.
                HandleException(new MilanorBuildingException("Performed backwards compatibility check for Login", severityType: SeverityType.Info));
            }


            if (Database.CurrentLogin != null)
            {
                // These load synchronously here, unlike the Async wrappers below, and only once a
                // current login is known.
                LoadLoginPermissions();
                LoadLoginBusinessProducts();
                // Culture is derived from language and country only when it is missing, so a
                // stored culture is never overwritten.
                if (Database.CurrentLogin.Culture == null)
                    Database.CurrentLogin.Culture = CultureParser.GetCulture(Database.CurrentLogin.Language, Database.CurrentLogin.Country).Name;
            }

            // This does not throw; a missing login is only reported as critical, and the app is
            // left without a current login.
            if (Database.CurrentLoginId == null)
                HandleException(new MilanorBuildingException("Loading login failed, CurrentLogin or loginId is null for login with username '" + Database.CurrentLogin?.Username + "'", severityType: SeverityType.Critical));
        }

        /// <summary>
        /// Hashes the UTF-8 bytes with SHA-1 and writes each byte as two lowercase hex digits, so
        /// the 20-byte digest always gives a 40-character string; for example, byte 0x0A becomes
        /// "0a". A null password throws from GetBytes.
        /// </summary>
        public string CalculatePasswordSha1Hash(string password)
        {
            var crypt = SHA1.Create();
            byte[] hash = crypt.ComputeHash(Encoding.UTF8.GetBytes(password));
            string hashSha1 = string.Join("", hash.Select(b => b.ToString("x2")).ToArray());
            return hashSha1;
        }

        /// <summary>
        /// Clears local data on the thread pool with the lock taken. Errors are reported and
        /// swallowed, so LogOut continues as if the clear had succeeded.
        /// </summary>
        public async Task ForceLogout()
        {
            try
            {
                await Task.Run(() => ClearDatabase(true));
            }
            catch (Exception exception)
            {
                HandleException(exception, "Failed app force logout");
            }
        }

        /// <summary>
        /// Both Async loaders report errors and swallow them; a failed load leaves the previous
        /// list on the login because the assignment never runs.
        /// </summary>
        public async Task LoadPermissionsAsync()
        {
            try
            {
                await Task.Run(() => LoadLoginPermissions());
            }
            catch (Exception exception)
            {
                HandleException(exception, "Error while loading permissions for login.");
            }
        }

        void LoadLoginPermissions()
        {
            if (Database.CurrentLoginId != null)
            {
                // Replaces the whole list instead of merging into it; nothing happens when no
                // login is current.
                Database.CurrentLogin.Permissions = _permissionsService.GetPermissionsForLogin(Database.CurrentLoginId.Value).ToList();
            }
        }

        public async Task LoadLoginProductsAsync()
        {
            try
            {
                await Task.Run(() => LoadLoginBusinessProducts());
            }
            catch (Exception exception)
            {
                HandleException(exception, "Error while loading products for login.");
            }
        }

        void LoadLoginBusinessProducts()
        {
            if (Database.CurrentLoginId != null)
            {
                Database.CurrentLogin.BusinessProducts = _productsService.GetBusinessProducts();
            }
        }

        /// <summary>
        /// Expects an already computed hash, such as one from CalculatePasswordSha1Hash, and writes
        /// it to the current row at once.
        /// </summary>
        public void UpdatePassword(string passwordHash)
        {
            if (Database.CurrentLogin == null)
            {
                throw new MilanorBuildingException("Cannot update password when userstore login is null");
            }

            Database.CurrentLogin.PasswordHash = passwordHash;

            Database.Update<Login>(Database.CurrentLogin as Login);
        }

        /// <summary>
        /// withLock defaults to true; ForceLogout passes it explicitly.
        /// </summary>
        public void ClearDatabase(bool withLock = true)
        {
            Database.ClearDatabase(withLock);
        }

        /// <summary>
        /// Failures are rethrown as the exception HandleException returns, unlike the loaders,
        /// which only report them.
        /// </summary>
        public void InitDatabase()
        {
            try
            {
                Database.Init();
            }
            catch (Exception exception)
            {
                throw HandleException(exception);
            }
        }
    }
}
