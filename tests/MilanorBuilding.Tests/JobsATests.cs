/*
 * Drives account and settings jobs through the device host against the shared server, mostly with
 * one new account per test. Login builds the commands that choose the server and sign in, while
 * Register, Activate and GiveProduct change the account on the server before or between device
 * runs. The local Run keeps the host open across a server call, so a test can act on the server in
 * the middle of one session. Several tests run the host more than once with one home, and the
 * later run shows what the app kept for its next start.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace MilanorBuilding.Tests
{
    /// <summary>
    /// The account jobs (forgot password, register, activation, server switch, log out), the settings page (account
    /// info, device name, feedback, recovery upload) and the sync from the main screen, through the device.
    /// </summary>
    [Collection("device")]
    public class JobsATests
    {
        private readonly StandInOnPort80 _server;

        public JobsATests(StandInOnPort80 server) => _server = server;

        /// <summary>
        /// The password defaults to the one every account here is created with, and the commands
        /// end with the login's wait.
        /// </summary>
        private static string Login(string username, string password = "secret") =>
            Device.ChooseStandIn + $"type usernameInput {username}\ntype passwordInput {password}\ntap loginBtn\nwait\n";

        /// <summary>The screen as the last "screen" command printed it.</summary>
        private static string LastScreen(string output) => output.Split("> screen")[^1];

        /// <summary>
        /// The device run with a pause: the first commands, then the server call (as a user who reads a mail in
        /// between), then the rest.
        /// </summary>
        private static string Run(string first, Func<Task> between, string then)
        {
            var test = AppContext.BaseDirectory;
            var host = Path.GetFullPath(Path.Combine(test, "../../../../../stubs/AndroidHost/bin", new DirectoryInfo(test).Parent.Name, "net10.0/AndroidHost.dll"));
            var start = new ProcessStartInfo("dotnet", new[] { "exec", host }) { RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = Path.GetDirectoryName(host) };
            start.Environment["HOME"] = Directory.CreateTempSubdirectory("device").FullName;
            using var process = Process.Start(start);
            var output = new StringBuilder();
            // The added screen command makes the host print a header, which the read loop below
            // watches for.
            process.StandardInput.Write(first + "\nscreen\n");
            // Input stays open, so the commands must be flushed now. Otherwise they could sit in
            // the writer while the loop blocks reading.
            process.StandardInput.Flush();
            string line;
            var screens = 0;
            // Copies lines until the second line starting with "== " or the end of output.
            // ++screens runs only for such lines, and the second header is consumed but left out
            // of the result.
            while ((line = process.StandardOutput.ReadLine()) != null && !(line.StartsWith("== ") && ++screens == 2))
                output.AppendLine(line);
            // Blocks until the server call completes, and a failure arrives wrapped in
            // AggregateException.
            between().Wait();
            process.StandardInput.Write(then + "\nquit\n");
            process.StandardInput.Close();
            // Output is read to the end before waiting for exit, for the same pipe reason as in
            // Device.Run.
            output.Append(process.StandardOutput.ReadToEnd());
            Assert.True(process.WaitForExit(300000), "the device did not stop");
            return output.ToString();
        }

        /// <summary>
        /// EnsureSuccessStatusCode throws on an error status, so a failed grant stops the test
        /// before the device runs.
        /// </summary>
        private static async Task GiveProduct(string username, string product) =>
            (await new HttpClient().PostAsync($"http://{StandInOnPort80.Loopback}/standin/products",
                new StringContent($"{{\"Username\":\"{username}\",\"ProductType\":\"{product}\"}}", Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();

        private async Task Register(string username, bool activate)
        {
            // Uses the same hash form as StandInOnPort80.Account: the lowercase hex of the SHA-1
            // digest of the password's UTF-8 bytes.
            var hash = Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes("secret"))).ToLowerInvariant();
            await new HttpClient().PostAsync($"http://{StandInOnPort80.Loopback}/Milanor.Building.Web.AppService/api/account/register",
                new StringContent($"{{\"Username\":\"{username}\",\"PasswordHash\":\"{hash}\",\"FirstName\":\"Cid\",\"Country\":\"BE\",\"Language\":\"English\",\"Culture\":\"en-BE\"}}", Encoding.UTF8, "application/json"));
            // Without activation the account stays unconfirmed, which the activation-screen test
            // relies on.
            if (activate)
                await Activate(username);
        }

        private static Task Activate(string username) =>
            new HttpClient().GetStringAsync($"http://{StandInOnPort80.Loopback}/standin/confirm?username=" + Uri.EscapeDataString(username));

        [Fact]
        public void ForgotPasswordAsksTheServerForANewOne()
        {
            var output = Device.Run(Device.ChooseStandIn + "type usernameInput ann@test.example\ntap forgotPasswordLabel\nwait");

            Assert.Contains("[toast] Forgot password message", output);
        }

        [Fact]
        public void ForgotPasswordWantsAnEmailAddress()
        {
            // A username without an at sign must fail the app's email check, and the success
            // message must not appear.
            var output = Device.Run(Device.ChooseStandIn + "type usernameInput ann\ntap forgotPasswordLabel\nwait");

            Assert.Contains("[toast] Invalid email", output);
            Assert.DoesNotContain("Forgot password message", output);
        }

        [Fact]
        public void ForgotPasswordOfflineLeavesTheLoginScreenFree()
        {
            // Runs offline without choosing a server. The last screen must list no dialog, so
            // nothing is left open over the login screen.
            var output = Device.Run("type usernameInput ann@test.example\ntap forgotPasswordLabel\nwait\nscreen", offline: true);

            Assert.Contains("[toast] Forgot password error", output);
            Assert.DoesNotContain("[dialog]", LastScreen(output));
        }

        [Fact]
        public void RegisterOpensThePortalInTheBrowser()
        {
            var output = Device.Run("tap registerLabel");

            // Only the text up to culture= is compared, so the culture value may vary.
            Assert.Contains("[intent] android.intent.action.VIEW https://www.register-portal.example/register/?culture=", output);
        }

        [Fact]
        public async Task ActivationScreenWaitsForTheConfirmationLink()
        {
            await Register("cid@test.example", activate: false);

            // The first refresh comes before activation and must toast Not activated. The server
            // call then activates the account, and the second refresh in the same session must
            // reach the main screen.
            var output = Run(Login("cid@test.example") + "tap refreshButton\nwait", () => Activate("cid@test.example"), "tap refreshButton\nwait\nscreen");

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("confirmation_text TextView \"A confirmation mail has been sent to cid@test.example.\"", output);
            Assert.Contains("[toast] Not activated", output);
            // LastScreen starts right after "> screen", so its text begins with the newline ending
            // that line, followed by the header.
            Assert.StartsWith("\n== MainTabActivity", LastScreen(output));
        }

        [Fact]
        public async Task AnActivatedLoginStartsAtTheMainScreenNextTime()
        {
            await _server.Account("dan@test.example", "secret");
            var home = Directory.CreateTempSubdirectory("device").FullName;
            // The first run only logs in. The second run, with the same home and just a wait,
            // shows where the app starts.
            Device.Run(Login("dan@test.example"), home);

            var output = Device.Run("wait", home);

            Assert.Contains("[activity] MainTabActivity", output);
            Assert.DoesNotContain("AuthActivity", output);
        }

        [Fact]
        public async Task AfterAWrongPasswordTheNextStartShowsTheLogin()
        {
            await _server.Account("fay@test.example", "secret");
            var home = Directory.CreateTempSubdirectory("device").FullName;
            Device.Run(Login("fay@test.example", "wrong"), home);

            var output = Device.Run("wait", home);

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("== AuthActivity [LoginFragment]", output);
        }

        [Fact]
        public async Task AfterAWrongPasswordTheRightOneLogsIn()
        {
            await _server.Account("fio@test.example", "secret");

            // Both attempts happen in one session, and the retry with the right password must open
            // the main screen.
            var output = Device.Run(Login("fio@test.example", "wrong") + "type passwordInput secret\ntap loginBtn\nwait");

            Assert.Contains("[toast] Invalid credentials", output);
            Assert.Contains("[activity] MainTabActivity", output);
        }

        [Fact]
        public void ServerSwitchChoosesTheServer()
        {
            var output = Device.Run(Device.ChooseStandIn + "screen");

            Assert.Contains("[toast] Server switch enabled", output);
            Assert.Contains("changeServerLabel TextView \"Server:'AndroidSimulator'\"", LastScreen(output));
        }

        [Fact]
        public async Task LogOutReturnsToTheLoginScreen()
        {
            await _server.Account("gus@test.example", "secret");
            var home = Directory.CreateTempSubdirectory("device").FullName;

            // Button#0 followed by the dialog's positive button logs out. A further run with the
            // same home checks that the logout outlasts the session.
            var output = Device.Run(Login("gus@test.example") + "tap Button#0\ndialog positive\nwait\nscreen", home);

            Assert.StartsWith("\n== AuthActivity [LoginFragment]", LastScreen(output));
            Assert.Contains("== AuthActivity [LoginFragment]", Device.Run("wait", home));
        }

        [Fact]
        public async Task LogOutOfflineKeepsTheLoginUntilTheDeviceIsOnline()
        {
            await _server.Account("gil@test.example", "secret");
            var home = Directory.CreateTempSubdirectory("device").FullName;
            Device.Run(Login("gil@test.example"), home);
            // The same commands serve both the offline run and the online run.
            const string LogOut = "select tabs 2\nwait\ntap Button#0\ndialog positive\nwait\nscreen";

            // The offline run must refuse with a toast and stay on the main screen. The online run
            // with the same home then logs out, and a third start shows the login.
            var offline = Device.Run(LogOut, home, offline: true);
            var online = Device.Run(LogOut, home);

            Assert.Contains("[toast] No connection message", offline);
            Assert.StartsWith("\n== MainTabActivity", LastScreen(offline));
            Assert.StartsWith("\n== AuthActivity [LoginFragment]", LastScreen(online));
            Assert.Contains("== AuthActivity [LoginFragment]", Device.Run("wait", home));
        }

        [Fact]
        public async Task SettingsShowTheAccountAndKeepTheDeviceName()
        {
            await _server.Account("hal@test.example", "secret");
            var home = Directory.CreateTempSubdirectory("device").FullName;
            // The name goes into the first EditText before the tab change, and the next start with
            // this home must still show it.
            Device.Run(Login("hal@test.example") + "type EditText#0 Site tablet\nselect tabs 1\nwait", home);

            var screen = Device.Run("wait", home);

            Assert.Contains("TextView \"hal@test.example\"", screen);
            Assert.Contains("EditText#0 EditText \"Site tablet\"", screen);
        }

        [Fact]
        public async Task FeedbackIsSent()
        {
            await _server.Account("ida@test.example", "secret");

            var output = Device.Run(Login("ida@test.example") + "type EditText#1 The reports look fine\ntap Button#1\nwait\nscreen");

            Assert.Contains("[toast] Feedback success", output);
            // The feedback field must be empty again once the feedback is sent.
            Assert.Contains("EditText#1 EditText \"\"", LastScreen(output));
        }

        [Fact]
        public async Task EmptyFeedbackIsNotSent()
        {
            await _server.Account("jan@test.example", "secret");

            var output = Device.Run(Login("jan@test.example") + "tap Button#1\nwait");

            // Only output after the tap is searched, so toasts from the login do not count.
            Assert.DoesNotContain("[toast]", output.Split("> tap Button#1")[^1]);
        }

        [Fact]
        public async Task DatabaseIsUploadedForRecovery()
        {
            await _server.Account("kim@test.example", "secret");

            var output = Device.Run(Login("kim@test.example") + "tap Button#2\nwait\nscreen");

            Assert.Contains("[dialog] \"DB has been uploaded successfully.\"", LastScreen(output));
        }

        // The Sync tab of the main screen
        [Fact]
        public async Task SyncTabBringsWhatTheServerGaveTheBusiness()
        {
            await _server.Account("lea@test.example", "secret");
            var home = Directory.CreateTempSubdirectory("device").FullName;
            Device.Run(Login("lea@test.example"), home);
            // The Units product is given after the first session, so it reaches the device only
            // through the next run's sync. A third run then prints the tab.
            await GiveProduct("lea@test.example", "Units");

            var output = Device.Run("select tabs 1\nwait", home);
            var next = Device.Run("screen", home);

            Assert.Contains("[toast] Sync Completed", output);
            Assert.Contains("(0) Units", LastScreen(next));
        }
    }
}
