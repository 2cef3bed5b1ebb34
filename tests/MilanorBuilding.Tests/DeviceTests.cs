/*
 * Runs the app two ways against one shared web server. StandInOnPort80, the fixture of the
 * "device" collection, builds the server on a temporary data folder at ports 80 and 443 before the
 * collection's tests and removes it afterward, and Account registers and confirms a user over
 * HTTP. Device.Run starts the built AndroidHost.dll as a child process, feeds it text commands on
 * standard input and returns its printed output for the assertions. ProgramJoinTests instead
 * starts the app assembly inside the test process and inspects its container and database.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace MilanorBuilding.Tests
{
    /// <summary>
    /// Every class marked [Collection("device")] shares one StandInOnPort80, and xUnit runs the
    /// tests of one collection one at a time, so the server starts once and tests never overlap on
    /// its ports.
    /// </summary>
    [CollectionDefinition("device")]
    public class DeviceCollection : ICollectionFixture<StandInOnPort80>
    {
    }

    /// <summary>
    /// The server stand-in where the app's AndroidSimulator server type finds it: 10.0.2.2, which the device sends to
    /// 127.0.0.1, port 80; and its file store (https, port 443).
    /// </summary>
    public class StandInOnPort80 : IAsyncLifetime
    {
        /// <summary>
        /// One new temporary folder per fixture, given to the server as its data folder and deleted
        /// with its contents in DisposeAsync.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("device-server").FullName;

        /// <summary>The setting that the device's 10.0.2.2 and the stand-in share, for runs side by side.</summary>
        public static string Loopback => Environment.GetEnvironmentVariable("STANDIN_LOOPBACK") ?? "127.0.0.1";
        private WebApplication _server;

        public async Task InitializeAsync()
        {
            _server = Milanor.Building.AppServiceStandIn.Program.Build(new[] { "--DataFolder=" + _folder, "--HttpPort=80", "--HttpsPort=443" });
            await _server.StartAsync();
        }

        public async Task DisposeAsync()
        {
            // The server is stopped first, so it is done with the folder before the folder is
            // deleted.
            await _server.StopAsync();
            Directory.Delete(_folder, true);
        }

        /// <summary>An activated account, as the maker's web portal and the link of its e-mail would make it.</summary>
        public async Task Account(string username, string password)
        {
            var hash = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(password))).ToLowerInvariant();
            var login = $"{{\"Username\":\"{username}\",\"PasswordHash\":\"{hash}\",\"FirstName\":\"Test\",\"Country\":\"BE\",\"Language\":\"English\",\"Culture\":\"en-BE\"}}";
            await new HttpClient().PostAsync($"http://{Loopback}/Milanor.Building.Web.AppService/api/account/register", new StringContent(login, Encoding.UTF8, "application/json"));
            // Confirming by username activates the account. GetStringAsync throws on an error
            // status, so a failed confirmation stops the test here, while the register status
            // above goes unchecked.
            await new HttpClient().GetStringAsync($"http://{Loopback}/standin/confirm?username=" + Uri.EscapeDataString(username));
        }
    }

    /// <summary>
    /// The device program (stubs/AndroidHost) run as a user runs it, with a data folder of its own: a fresh install.
    /// </summary>
    public static class Device
    {
        /// <summary>The commands that choose the server stand-in through the login screen's server switch.</summary>
        public const string ChooseStandIn = "type usernameInput switch@server-switch.example\ntype passwordInput <SWITCH_SERVER_PASSWORD>\ntap loginBtn\ntap changeServerLabel\npopup AndroidSimulator\nwait\n";

        /// <summary>Offline: the device has no network (the stand-in's ANDROID_NETWORK=none), as in airplane mode.</summary>
        public static string Run(string commands, string home = null, bool offline = false)
        {
            // BaseDirectory ends in bin/<configuration>/net10.0/, so its parent's name is the
            // configuration, and five steps up from it reach the folder holding stubs. The host
            // must therefore be built in the same configuration as the tests.
            var test = AppContext.BaseDirectory;
            var configuration = new DirectoryInfo(test).Parent.Name;
            var host = Path.GetFullPath(Path.Combine(test, "../../../../../stubs/AndroidHost/bin", configuration, "net10.0/AndroidHost.dll"));
            var start = new ProcessStartInfo("dotnet", new[] { "exec", host })
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = Path.GetDirectoryName(host),
            };
            // Without a home, each run gets a new empty HOME, where the app keeps its data, which
            // gives a fresh install. Passing the same home to several runs keeps the login and the
            // database between starts.
            start.Environment["HOME"] = home ?? Directory.CreateTempSubdirectory("device").FullName;
            if (offline)
                start.Environment["ANDROID_NETWORK"] = "none";
            using var process = Process.Start(start);
            // The added quit ends the session, and its leading newline ends the caller's last
            // command when that command lacks one. Closing input lets the host reach end of input.
            process.StandardInput.Write(commands + "\nquit\n");
            process.StandardInput.Close();
            // Reading starts before waiting, since a host blocked on a full output pipe would
            // never exit.
            var output = process.StandardOutput.ReadToEndAsync();
            Assert.True(process.WaitForExit(300000), "the device did not stop");
            return output.Result;
        }
    }

    [Collection("device")]
    public class StartTests
    {
        [Fact]
        public void FreshInstallShowsTheLoginScreen()
        {
            var output = Device.Run("screen");

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("== AuthActivity [LoginFragment]", output);
            Assert.Contains("usernameInput TextInputEditText", output);
            Assert.Contains("passwordInput TextInputEditText", output);
            Assert.Contains("loginBtn Button \"Login\"", output);
        }
    }
}

namespace MilanorBuilding.Tests
{
    /// <summary>
    /// The program joined as it joins itself on the device: App.OnCreate fills the container through DroidIocModule,
    /// MainActivity's MainViewModel.Init creates the database. One app a process, so it runs here once.
    /// </summary>
    [Collection("device")]
    public class ProgramJoinTests
    {
        private static readonly string Home;

        /// <summary>
        /// The static constructor runs once, so the app starts a single time per test process and
        /// both tests share its state.
        /// </summary>
        static ProgramJoinTests() => Home = StartOnce();

        private static string StartOnce()
        {
            var home = Directory.CreateTempSubdirectory("joined-device").FullName;
            // HOME is set for this whole process before the start, so the app's files land in the
            // new folder. Device.Run children set their own HOME and are not affected.
            Environment.SetEnvironmentVariable("HOME", home);
            Android.App.Host.Print = _ => { };
            Android.App.Host.Start(typeof(Milanor.Building.App.Droid.App).Assembly);
            // A false here throws from the static constructor, so every test of the class fails
            // with TypeInitializationException.
            Assert.True(Android.App.Host.WaitIdle());
            return home;
        }

        /// <summary>Screens past the login resolve their view models with a login stored by an earlier session.</summary>
        [Fact]
        public void EveryViewModelResolves()
        {
            // The row is inserted before LoadLogin, which reads stored logins, so the order of
            // these two calls matters.
            Milanor.Building.App.ViewModel.IocConfig.Resolve<Milanor.Building.App.DAL.IBuildingDatabase>()
                .Insert(new Milanor.Building.App.Model.Table.Login { Id = 7, Username = "ann@test.example", PasswordHash = "hash", Language = Milanor.Common.Enums.LanguageType.English, Country = Milanor.Common.Enums.CountryType.BE });
            Milanor.Building.App.ViewModel.IocConfig.Resolve<Milanor.Building.App.DAL.ILoginService>().LoadLogin();
            var resolve = typeof(Milanor.Building.App.ViewModel.IocConfig).GetMethod("Resolve");
            var viewModels = typeof(Milanor.Building.App.ViewModel.BaseViewModel).Assembly.GetTypes()
                .Where(t => t.IsPublic && !t.IsAbstract && t.Name.EndsWith("ViewModel")).ToList();

            // Assert.All passes on an empty list, so this check keeps a filter that finds nothing
            // from passing.
            Assert.NotEmpty(viewModels);
            // Invoke wraps what Resolve throws in TargetInvocationException. Rethrowing the inner
            // exception reports the container's own error for that view model.
            Assert.All(viewModels, t => { try { Assert.NotNull(resolve.MakeGenericMethod(t).Invoke(null, null)); } catch (System.Reflection.TargetInvocationException e) { throw e.InnerException; } });
        }

        [Fact]
        public void StartCreatesTheDatabaseWithEveryTable()
        {
            using var database = new SQLite.SQLiteConnection(Path.Combine(Home, "Documents", "buildingDb.db3"));
            // Each sqlite_master row of type table fills one SqliteTable through its name column.
            var tables = database.Query<SqliteTable>("select name from sqlite_master where type = 'table'").Select(t => t.name).ToList();
            var tableClasses = typeof(Milanor.Building.App.Model.Table.Login).Assembly.GetTypes()
                .Where(t => t.Namespace.StartsWith("Milanor.Building.App.Model.Table") && t.IsClass && !t.IsAbstract && !t.IsNested
                            && (typeof(Milanor.Building.App.Model.Table.IEntity).IsAssignableFrom(t) || typeof(Milanor.Building.App.Model.Table.Maintenance.IMaintenanceEntity).IsAssignableFrom(t)));

            Assert.All(tableClasses, t => Assert.Contains(Milanor.Building.App.Model.Lib.SqliteExtensions.GetSqlTableName(t), tables));
        }

        private class SqliteTable
        {
            public string name { get; set; }
        }
    }
}

namespace MilanorBuilding.Tests
{
    [Collection("device")]
    public class LoginJobTests
    {
        private readonly StandInOnPort80 _server;

        public LoginJobTests(StandInOnPort80 server) => _server = server;

        [Fact]
        public async Task LoginWithItsFirstSyncOpensTheMainScreen()
        {
            // Each test uses a username of its own, since the server keeps accounts across all
            // tests of the collection.
            await _server.Account("ann@test.example", "secret");

            var output = Device.Run(Device.ChooseStandIn + "type usernameInput ann@test.example\ntype passwordInput secret\ntap loginBtn\nwait\nscreen");

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("== MainTabActivity", output);
        }

        [Fact]
        public async Task WrongPasswordKeepsTheLoginScreen()
        {
            await _server.Account("bob@test.example", "secret");

            var output = Device.Run(Device.ChooseStandIn + "type usernameInput bob@test.example\ntype passwordInput wrong\ntap loginBtn\nwait\nscreen");

            Assert.DoesNotContain("MainTabActivity", output);
            // Takes the text after the last "> screen", drops empty lines and requires the first
            // remaining line to end with the login header. This means the login must be the screen
            // last shown, not just one printed earlier.
            Assert.EndsWith("== AuthActivity [LoginFragment]", output.Split("> screen")[^1].Split('\n', StringSplitOptions.RemoveEmptyEntries)[0].Trim());
        }
    }
}
