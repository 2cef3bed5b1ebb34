// Stand-in for the app maker's web service: accounts, login, reserved ids, errors, feedback, recovery, media and the file store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Milanor.Building.Common.Enums;
using Newtonsoft.Json.Linq;

namespace Milanor.Building.AppServiceStandIn
{
    /// <summary>
    /// The result codes sent (ErrorType names). Each call answers with the name its caller in the
    /// app compares against.
    /// </summary>
    public static class Codes
    {
        public const string Ok = "Ok";
        public const string NoError = "NoError";
        public const string LoggedIn = "LoggedIn";
        public const string Success = "Success";
        public const string InvalidCredentials = "InvalidCredentials";
        public const string InvalidUsername = "InvalidUsername";
        public const string InvalidPassword = "InvalidPassword";
        public const string AccountNotActivated = "AccountNotActivated";
        public const string UsernameAlreadyExists = "UsernameAlreadyExists";
        public const string InvalidArgument = "InvalidArgument";
        public const string NotFound = "NotFound";
    }

    public partial class Api
    {
        private readonly Store _store;
        private readonly Templates _templates;

        public Api(Store store, Templates templates)
        {
            _store = store;
            _templates = templates;
        }

        private static JObject Response(string code) => new JObject { ["Code"] = code };

        private static Task Write(HttpContext context, object body) => Json.Write(context, body);

        #region Identification
        /// <summary>
        /// Finds the login named in the Basic header (username + ":" + SHA-1 hex of the password,
        /// ISO-8859-1). On failure, code is the answer to give.
        /// </summary>
        private Row Authenticate(HttpContext context, out string code)
        {
            code = Codes.InvalidCredentials;
            var header = context.Request.Headers.Authorization.ToString();
            if (!header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return null;
            string credentials;
            try
            {
                credentials = Encoding.Latin1.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
            }
            catch (FormatException)
            {
                return null;
            }
            var colon = credentials.IndexOf(':');
            if (colon < 0) return null;
            var username = credentials.Substring(0, colon);
            var passwordHash = credentials.Substring(colon + 1);

            var login = FindLogin(username);
            if (login == null)
            {
                code = Codes.InvalidUsername;
                return null;
            }
            if (!string.Equals(login.Data.GetString("PasswordHash"), passwordHash, StringComparison.OrdinalIgnoreCase))
            {
                code = Codes.InvalidPassword;
                return null;
            }
            if (!login.Data.GetBool("Confirmed") || !login.Data.GetBool("Active"))
            {
                code = Codes.AccountNotActivated;
                return null;
            }
            code = null;
            RecordDevice(login, context);
            return login;
        }

        private Row FindLogin(string username) => _store.Rows("Logins").FirstOrDefault(l => !l.IsDeleted && string.Equals(l.Data.GetString("Username"), username?.Trim(), StringComparison.OrdinalIgnoreCase));

        private static JObject AppInfo(HttpContext context)
        {
            var header = context.Request.Headers["AppInfo"].ToString();
            if (string.IsNullOrEmpty(header)) return null;
            try
            {
                return Json.Parse(Uri.UnescapeDataString(header));
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string DeviceToken(HttpContext context) => AppInfo(context).GetString("DeviceToken");

        /// <summary>
        /// The AppInfo header is how the app names its device: each device a login uses becomes
        /// one of its LoginDevices, kept up to date with the names the device sends.
        /// </summary>
        private void RecordDevice(Row login, HttpContext context)
        {
            var appInfo = AppInfo(context);
            var token = appInfo.GetString("DeviceToken");
            if (token == null) return;
            var loginId = login.Data.GetInt("Id");
            var device = _store.Rows("LoginDevices").FirstOrDefault(d => d.Data.GetInt("LoginId") == loginId && d.Data.GetString("DeviceToken") == token);
            var values = new JObject
            {
                ["LoginId"] = loginId,
                ["DeviceToken"] = token,
                ["DeviceName"] = appInfo.GetString("DeviceName"),
                ["CustomDeviceName"] = appInfo.GetString("CustomDeviceName"),
                ["Active"] = true,
                ["Platform"] = appInfo.GetString("Platform"),
                ["Model"] = appInfo.GetString("Model"),
                ["IsDeleted"] = false
            };
            if (device == null)
            {
                values["CreatedBy"] = loginId;
                _store.Add("LoginDevices", "LoginDevice", login.BusinessId, values);
                _store.Save();
            }
            else if (values.Properties().Any(p => device.Data.GetString(p.Name) != values.GetString(p.Name)))
            {
                foreach (var p in values.Properties()) device.Data[p.Name] = p.Value;
                Store.DropNulls(device.Data);
                device.Data["ModifiedBy"] = loginId;
                _store.Touch(device);
                _store.Save();
            }
        }

        /// <summary>A login as the app reads it: without the password hash.</summary>
        private static JObject LoginForApp(Row login)
        {
            var data = (JObject)login.Data.DeepClone();
            data.Remove("PasswordHash");
            return data;
        }
        #endregion

        #region Account
        /// <summary>E1 GET account/login: wrong credentials still answer HTTP 200, with a code.</summary>
        public async Task Login(HttpContext context)
        {
            JObject response;
            lock (_store.Lock)
            {
                var login = Authenticate(context, out var code);
                response = login == null ? Response(code) : new JObject { ["Code"] = Codes.Ok, ["Login"] = LoginForApp(login) };
            }
            await Write(context, response);
        }

        /// <summary>
        /// E2 POST account/register: a new login, not activated, heading a business of its own
        /// with one role holding every permission (the products a business has decide which of
        /// them count), the login's contact card and default report settings.
        /// </summary>
        public async Task Register(HttpContext context)
        {
            var body = await Json.ReadBody(context) as JObject;
            JObject response;
            lock (_store.Lock)
            {
                var username = body?.GetString("Username")?.Trim();
                var passwordHash = body?.GetString("PasswordHash");
                if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(passwordHash))
                    response = Response(Codes.InvalidArgument);
                else if (FindLogin(username) != null)
                    response = Response(Codes.UsernameAlreadyExists);
                else
                {
                    var data = (JObject)body.DeepClone();
                    data["Username"] = username;
                    data["Confirmed"] = false;
                    data["Active"] = false;
                    data["IsDeleted"] = false;
                    var login = _store.Add("Logins", "Login", 0, data);
                    var loginId = login.Data.GetInt("Id").Value;
                    login.BusinessId = loginId;
                    data["CreatedBy"] = loginId;

                    var role = _store.Add("Roles", "Role", loginId, new JObject { ["Label"] = "Administrator", ["CreatedBy"] = loginId, ["IsDeleted"] = false });
                    var roleId = role.Data.GetInt("Id");
                    foreach (var permission in Names.Permissions)
                        _store.Add("RolePermissions", "RolePermission", loginId, new JObject { ["RoleId"] = roleId, ["Permission"] = permission, ["CreatedBy"] = loginId, ["IsDeleted"] = false });
                    _store.Add("LoginRoles", "LoginRole", loginId, new JObject { ["LoginId"] = loginId, ["RoleId"] = roleId, ["CreatedBy"] = loginId, ["IsDeleted"] = false });
                    // The contact card of the login, which the app looks up by LoginId (executor
                    // of inspections, author of issues); it reaches the devices by two-way sync.
                    var now = _store.Now();
                    _store.Add("Contacts", "Contact", loginId, new JObject
                    {
                        ["LoginId"] = loginId,
                        ["FirstName"] = data.GetString("FirstName"),
                        ["LastName"] = data.GetString("LastName"),
                        ["Company"] = data.GetString("BusinessName"),
                        ["Email"] = username,
                        ["Language"] = data.Get("Language"),
                        ["Version"] = 1,
                        ["ClientCreatedOn"] = now,
                        ["ClientModifiedOn"] = now,
                        ["CreatedBy"] = loginId,
                        ["IsDeleted"] = false,
                        ["IsModified"] = false,
                        ["ExistsOnServer"] = true
                    });
                    _store.Add("BusinessReportSettings", "BusinessReportSettings", loginId, new JObject
                    {
                        ["PaperType"] = "A4",
                        ["FontFamily"] = "Arial",
                        ["FontColor"] = "#000000",
                        ["TableBackgroundColor"] = "#5b9bd5",
                        ["TableFontColor"] = "#ffffff",
                        ["SubTableBackgroundColor"] = "#deeaf6",
                        ["SubTableFontColor"] = "#000000",
                        ["CreatedBy"] = loginId,
                        ["IsDeleted"] = false
                    });
                    _store.Save();
                    Console.WriteLine($"Registered '{username}'; confirm with GET /standin/confirm?username={Uri.EscapeDataString(username)}");
                    response = new JObject { ["Code"] = Codes.Ok, ["Login"] = LoginForApp(login) };
                }
            }
            await Write(context, response);
        }

        /// <summary>
        /// The confirmation link of the registration e-mail: activates the account, whose licence the user agrees to
        /// there (a stored login counts as activated on the device by its LicenseAgreed).
        /// </summary>
        public async Task Confirm(HttpContext context)
        {
            lock (_store.Lock)
            {
                var login = FindLogin(context.Request.Query["username"]);
                if (login == null)
                {
                    context.Response.StatusCode = StatusCodes.Status404NotFound;
                }
                else
                {
                    login.Data["Confirmed"] = true;
                    login.Data["Active"] = true;
                    login.Data["LicenseAgreed"] = true;
                    _store.Touch(login);
                    _store.Save();
                }
            }
            await context.Response.WriteAsync(context.Response.StatusCode == StatusCodes.Status404NotFound ? "No such account\n" : "Account activated\n");
        }

        /// <summary>E3 POST account/ForgotPassword: records the request (no mail goes out).</summary>
        public async Task ForgotPassword(HttpContext context)
        {
            var body = await Json.ReadBody(context) as JObject;
            lock (_store.Lock)
            {
                var username = body?.GetString("Username");
                var login = FindLogin(username);
                _store.Add("PasswordResetRequests", "PasswordResetRequest", login?.BusinessId ?? 0, new JObject
                {
                    ["Username"] = username,
                    ["LoginId"] = login?.Data.GetInt("Id"),
                    ["RequestedOn"] = _store.Now()
                });
                _store.Save();
            }
            await Write(context, Response(Codes.NoError));
        }

        /// <summary>
        /// E4 GET account/logout: records the logout of the device. A login the server does not
        /// accept (a wrong password tried, an account not yet activated) has nothing to record and
        /// is logged out as well.
        /// </summary>
        public async Task Logout(HttpContext context)
        {
            lock (_store.Lock)
            {
                var login = Authenticate(context, out _);
                if (login != null)
                {
                    _store.Add("Logouts", "Logout", login.BusinessId, new JObject { ["LoginId"] = login.Data.GetInt("Id"), ["DeviceToken"] = DeviceToken(context), ["LoggedOutOn"] = _store.Now() });
                    _store.Save();
                }
            }
            await Write(context, Response(Codes.NoError));
        }

        /// <summary>E5 GET account/CheckLogin.</summary>
        public async Task CheckLogin(HttpContext context)
        {
            string code;
            lock (_store.Lock)
            {
                code = Authenticate(context, out code) == null ? code : Codes.LoggedIn;
            }
            await Write(context, Response(code));
        }
        #endregion

        /// <summary>E6 POST sync/UploadErrors: keeps the app's error log.</summary>
        public async Task UploadErrors(HttpContext context)
        {
            var body = await Json.ReadBody(context);
            string code;
            lock (_store.Lock)
            {
                var login = Authenticate(context, out code);
                if (login != null)
                {
                    foreach (var error in body.Children<JObject>())
                    {
                        var row = (JObject)error.DeepClone();
                        row["DeviceId"] = row["Id"];
                        row["LoginId"] = login.Data.GetInt("Id");
                        row["DeviceToken"] = DeviceToken(context);
                        _store.Add("Errors", "Error", login.BusinessId, row);
                    }
                    _store.Save();
                    code = Codes.LoggedIn;
                }
            }
            await Write(context, Response(code));
        }

        /// <summary>
        /// E7 POST reservedId: grants id ranges [StartId, EndId) per table, from one counter per
        /// table, so no id is granted twice, whoever asks. 100 ids when fewer than 50 are left; on
        /// demand at least the ids asked for.
        /// </summary>
        public async Task ReservedIds(HttpContext context)
        {
            var body = await Json.ReadBody(context) as JObject;
            JObject response;
            lock (_store.Lock)
            {
                var login = Authenticate(context, out var code);
                if (login == null)
                    response = Response(code);
                else
                {
                    var ranges = new JArray();
                    foreach (var request in (body?.Get("TableRequests") as JArray ?? new JArray()).Children<JObject>())
                    {
                        var table = request.GetString("TableName");
                        var remaining = request.GetInt("RemainingIds") ?? 0;
                        var requested = request.GetInt("RequestedIds");
                        if (string.IsNullOrWhiteSpace(table)) continue;
                        var count = requested != null ? Math.Max(100, requested.Value - remaining) : remaining < 50 ? 100 : 0;
                        if (count <= 0) continue;
                        var start = _store.TakeIds(table, count);
                        var range = new JObject { ["TableName"] = table, ["StartId"] = start, ["EndId"] = start + count };
                        ranges.Add(range);
                        var record = (JObject)range.DeepClone();
                        record["LoginId"] = login.Data.GetInt("Id");
                        record["DeviceToken"] = DeviceToken(context);
                        _store.Add("ReservedIdRanges", "ReservedIdRange", login.BusinessId, record);
                    }
                    _store.Save();
                    response = new JObject { ["Code"] = Codes.Success, ["ReservedIdRanges"] = ranges };
                }
            }
            await Write(context, response);
        }

        /// <summary>E14 POST Feedback/upload: keeps the message.</summary>
        public async Task Feedback(HttpContext context)
        {
            var body = await Json.ReadBody(context) as JObject;
            string code;
            lock (_store.Lock)
            {
                var login = Authenticate(context, out code);
                if (login != null)
                {
                    _store.Add("Feedback", "Feedback", login.BusinessId, new JObject
                    {
                        ["LoginId"] = login.Data.GetInt("Id"),
                        ["Message"] = body?.GetString("Message"),
                        ["DeviceInfo"] = body?.GetString("DeviceInfo"),
                        ["ReceivedOn"] = _store.Now()
                    });
                    _store.Save();
                    code = Codes.Success;
                }
            }
            await Write(context, Response(code));
        }

        /// <summary>E15 POST Recovery/upload: keeps the uploaded database under data/recovery.</summary>
        public async Task Recovery(HttpContext context)
        {
            var form = await context.Request.ReadFormAsync();
            string code;
            Row login;
            lock (_store.Lock)
            {
                login = Authenticate(context, out code);
            }
            if (login != null)
            {
                var identifier = form["recoveryIdentifier"].ToString();
                if (!Guid.TryParse(identifier, out var guid)) guid = Guid.NewGuid();
                var folder = Path.Combine(_store.DataFolder, "recovery", guid.ToString());
                Directory.CreateDirectory(folder);
                var files = new JArray();
                foreach (var file in form.Files)
                {
                    var name = Path.GetFileName(file.FileName ?? file.Name);
                    using (var stream = File.Create(Path.Combine(folder, name)))
                        await file.CopyToAsync(stream);
                    files.Add(name);
                }
                lock (_store.Lock)
                {
                    _store.Add("RecoveryUploads", "RecoveryUpload", login.BusinessId, new JObject
                    {
                        ["LoginId"] = login.Data.GetInt("Id"),
                        ["RecoveryIdentifier"] = guid.ToString(),
                        ["Files"] = files,
                        ["ReceivedOn"] = _store.Now()
                    });
                    _store.Save();
                }
                code = Codes.NoError;
            }
            await Write(context, Response(code));
        }

        #region Products
        /// <summary>
        /// The stand-in's own call, made only by tests: gives the business of a login a product.
        /// Body {Username, ProductType, Quantity?, ExpirationDate?}.
        /// </summary>
        public async Task AddProduct(HttpContext context)
        {
            var body = await Json.ReadBody(context) as JObject;
            JObject product = null;
            lock (_store.Lock)
            {
                var login = FindLogin(body?.GetString("Username"));
                // Only a product the app knows: an unknown name would fail every sync of the business.
                if (login != null && Enum.TryParse<BuildingProductType>(body.GetString("ProductType"), out _))
                {
                    product = _store.Add("BusinessProducts", "BusinessProduct", login.BusinessId, new JObject
                    {
                        ["ProductType"] = body.GetString("ProductType"),
                        ["Quantity"] = body.GetInt("Quantity"),
                        ["ExpirationDate"] = body.Get("ExpirationDate"),
                        ["IsDeleted"] = false
                    }).Data;
                    _store.Save();
                }
            }
            if (product == null) context.Response.StatusCode = StatusCodes.Status400BadRequest;
            await Write(context, product ?? new JObject());
        }

        /// <summary>The stand-in's own call: takes a product (?username=&amp;productType=) away again.</summary>
        public async Task RemoveProduct(HttpContext context)
        {
            var removed = 0;
            lock (_store.Lock)
            {
                var login = FindLogin(context.Request.Query["username"]);
                var type = context.Request.Query["productType"].ToString();
                foreach (var product in _store.Rows("BusinessProducts").Where(p => login != null && p.BusinessId == login.BusinessId && !p.IsDeleted && p.Data.GetString("ProductType") == type))
                {
                    product.Data["IsDeleted"] = true;
                    _store.Touch(product);
                    removed++;
                }
                _store.Save();
            }
            await Write(context, new JObject { ["Removed"] = removed });
        }
        #endregion
    }
}
