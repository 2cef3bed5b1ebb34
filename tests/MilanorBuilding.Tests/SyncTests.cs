/*
 * Runs the app's data layer end to end against a local HTTP server started in process by
 * AppServiceStandIn.Program.Build. Each TestDevice is its own container with its own database
 * folder and in-memory settings, so several devices can act on one account. StandInTests ties the
 * server's life to xUnit's IAsyncLifetime: it starts the server before each test and deletes every
 * file afterwards. It also offers helpers that register, activate, log in and sync a device. The
 * test classes drive sync, login and report generation through the app's services, then check each
 * device's rows or the bytes fetched back from the server's file store. Every device routes its
 * requests through LoopbackHandler, which first runs the device's BeforeSend hook and then points
 * certain hosts at the local server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Microsoft.AspNetCore.Builder;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Service;
using Milanor.Common.Enums;
using Xunit;
using ActionLog = Milanor.Building.App.Model.Table.Maintenance.ActionLog;

namespace MilanorBuilding.Tests
{
    /// <summary>
    /// The app's own services (001) against the server stand-in, each device an app instance of
    /// its own with its own database.
    /// </summary>
    public abstract class StandInTests : IAsyncLifetime
    {
        private WebApplication _server;
        private string _folder;
        protected int Port { get; private set; }

        public async Task InitializeAsync()
        {
            // One temp root per test holds the server's data folder and every device's folder.
            // That lets DisposeAsync clean up with a single recursive delete.
            _folder = Directory.CreateTempSubdirectory("sync-tests").FullName;
            // With HTTP port 0 the port is not known in advance. The real one is read back from
            // the server's bound URLs once it has started.
            _server = Milanor.Building.AppServiceStandIn.Program.Build(new[] { "--DataFolder=" + Path.Combine(_folder, "server"), "--HttpPort=0", "--HttpsPort=-1" });
            await _server.StartAsync();
            // This must run after StartAsync. Port feeds every device and every direct HttpClient
            // call to the server.
            Port = new Uri(_server.Urls.First()).Port;
        }

        public async Task DisposeAsync()
        {
            // The server stops before the folder is deleted, so its data files are no longer in
            // use.
            await _server.StopAsync();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// A fresh GUID folder per call gives each device its own database, even when two devices
        /// log in to the same username.
        /// </summary>
        protected TestDevice NewDevice() => new TestDevice(Path.Combine(_folder, Guid.NewGuid().ToString("N")), Port);

        /// <summary>Registers an account (once) from the device; true when it was new.</summary>
        protected async Task<bool> Register(TestDevice device, string username)
        {
            var login = device.Resolve<ILoginService>();
            // Any result other than Ok gives false, including an account that already exists.
            // LoggedInDevice relies on this to skip activation.
            return await login.DoRegister(new Login { Username = username, PasswordHash = login.CalculatePasswordSha1Hash("secret"), FirstName = "Test", Culture = "en-GB" }) == ErrorType.Ok;
        }

        /// <summary>The stand-in's own call that the link of the confirmation e-mail stands for.</summary>
        protected Task Activate(string username) => new HttpClient().GetStringAsync($"http://{StandInOnPort80.Loopback}:{Port}/standin/confirm?username={Uri.EscapeDataString(username)}");

        /// <summary>A device with a fresh app, logged in to an activated account and synced once.</summary>
        protected async Task<TestDevice> LoggedInDevice(string username)
        {
            var device = NewDevice();
            // Only a newly registered account is activated. A later device with the same username
            // reuses the account, which is how two devices come to share data.
            if (await Register(device, username)) await Activate(username);
            var login = device.Resolve<ILoginService>();
            Assert.Equal(ErrorType.Ok, await login.DoLogin(username, "secret"));
            // The first sync after login fills the new device's database from the server.
            await device.Resolve<ISyncService>().Sync();
            return device;
        }
    }

    public class SyncTests : StandInTests
    {
        [Fact]
        public async Task RowCreatedOnOneDeviceReachesTheOther()
        {
            var first = await LoggedInDevice("ann@test.example");
            var second = await LoggedInDevice("ann@test.example");

            var contact = new Contact { FirstName = "Paul", LastName = "Plumber" };
            await first.Resolve<IContactService>().Add(contact);
            // The order matters: first must upload before second downloads.
            await first.Resolve<ISyncService>().Sync();
            await second.Resolve<ISyncService>().Sync();

            Assert.Equal("Plumber", second.Resolve<IContactService>().Get(contact.Id.Value).LastName);
            // After a successful upload the sender's row is no longer IsModified, so it won't be
            // sent again.
            Assert.False(first.Resolve<IBuildingDatabase>().Get<Contact>(contact.Id.Value).IsModified);
        }

        [Fact]
        public async Task SoftDeleteReachesTheOtherDevice()
        {
            var first = await LoggedInDevice("ann@test.example");
            var contact = new Contact { FirstName = "Paul", LastName = "Plumber" };
            await first.Resolve<IContactService>().Add(contact);
            await first.Resolve<ISyncService>().Sync();
            // second is created only after the contact reached the server, so it already has the
            // row. The deletion must then arrive as an update.
            var second = await LoggedInDevice("ann@test.example");

            first.Resolve<IContactService>().Delete(contact.Id.Value);
            await first.Resolve<ISyncService>().Sync();
            await second.Resolve<ISyncService>().Sync();

            // Passing true lets Get return a row marked deleted. The row is expected to stay,
            // flagged IsDeleted, rather than disappear.
            Assert.True(second.Resolve<IBuildingDatabase>().Get<Contact>(contact.Id.Value, true).IsDeleted);
        }

        [Fact]
        public async Task LogRecordedDuringTheUploadIsKeptForTheNext()
        {
            var device = await LoggedInDevice("ann@test.example");
            var database = device.Resolve<IBuildingDatabase>();
            var sentIssueLog = new IssueLog { Comment = "Sent" };
            await database.InsertAsync(sentIssueLog);
            var sentActionLog = new ActionLog { Status = ActionStatusType.Open };
            await database.InsertAsync<ActionLog>(sentActionLog);
            var lateActionLog = new ActionLog { Status = ActionStatusType.Finished };
            // The hook runs synchronously inside the twoway request, so Wait blocks until
            // lateActionLog is stored mid-upload. The logs gathered before the request must be
            // purged, while this late one must survive for the next sync.
            device.BeforeSend = request => { if (request.RequestUri.AbsolutePath.EndsWith("sync/twoway")) database.InsertAsync<ActionLog>(lateActionLog).Wait(); };

            await device.Resolve<ISyncService>().Sync();

            Assert.Null(database.Find<IssueLog>(sentIssueLog.Id.Value));
            Assert.Null(await database.FindAsync<ActionLog>(sentActionLog.Id.Value));
            Assert.NotNull(await database.FindAsync<ActionLog>(lateActionLog.Id.Value));
        }

        [Fact]
        public async Task PhotoIsUploadedToTheFileStore()
        {
            var device = await LoggedInDevice("ann@test.example");
            var photo = new Multimedium { Type = MultimediumType.Image, DateTaken = DateTime.UtcNow };
            // Only the byte-for-byte comparison below depends on these values.
            var bytes = new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3 };
            await device.Resolve<IMultimediumService>().Insert(photo, new PictureData(bytes, 1, 1));

            await device.Resolve<ISyncService>().Sync();

            var stored = device.Resolve<IMultimediumService>().Get(photo.Id.Value);
            Assert.True(stored.HasFile);
            // The reference saved on the synced row must fetch the same bytes from the server's
            // public file store.
            Assert.Equal(bytes, await new HttpClient().GetByteArrayAsync($"http://{StandInOnPort80.Loopback}:{Port}/public/filestore.ashx?reference={stored.FileStoreReference}"));
        }

        [Fact]
        public async Task PhotosOfAContactReachTheOtherDevice()
        {
            var first = await LoggedInDevice("ann@test.example");
            var contact = new Contact { FirstName = "Paul", LastName = "Plumber" };
            await first.Resolve<IContactService>().Add(contact);
            var photos = new[] { new Multimedium { Type = MultimediumType.Image, DateTaken = DateTime.UtcNow }, new Multimedium { Type = MultimediumType.Image, DateTaken = DateTime.UtcNow } };
            foreach (var photo in photos)
                await first.Resolve<IMultimediumService>().InsertFor<Contact>(photo, new PictureData(new byte[] { 0xFF, 0xD8, 1 }, 1, 1), contact.Id.Value);
            await first.Resolve<ISyncService>().Sync();

            // Created only after the upload, so this device's first sync must bring both media
            // rows with HasFile set.
            var second = await LoggedInDevice("ann@test.example");

            Assert.All(photos, photo => Assert.True(second.Resolve<IMultimediumService>().Get(photo.Id.Value).HasFile));
        }

        [Fact]
        public async Task PhotoWithoutItsFileLeavesTheOthersToUpload()
        {
            var device = await LoggedInDevice("ann@test.example");
            var lost = new Multimedium { Type = MultimediumType.Image, DateTaken = DateTime.UtcNow };
            var kept = new Multimedium { Type = MultimediumType.Image, DateTaken = DateTime.UtcNow };
            await device.Resolve<IMultimediumService>().Insert(lost, new PictureData(new byte[] { 0xFF, 0xD8, 1 }, 1, 1));
            await device.Resolve<IMultimediumService>().Insert(kept, new PictureData(new byte[] { 0xFF, 0xD8, 2 }, 1, 1));
            // Deleting one photo's local file makes its upload impossible. The assertion expects
            // the other photo still to get a file store reference, so one missing file must not
            // stop the rest.
            File.Delete(lost.LocalFilePath);

            await device.Resolve<ISyncService>().Sync();

            Assert.NotNull(device.Resolve<IMultimediumService>().Get(kept.Id.Value).FileStoreReference);
        }

        [Fact]
        public async Task BusinessIsUnpaidUntilGivenAProduct()
        {
            var device = await LoggedInDevice("ann@test.example");
            // A fresh account has no product until the server gives it one.
            Assert.Equal(BuildingProductType.Unknown, device.Resolve<IProductsService>().GetCurrentSubscription());

            // Calls the server's own endpoint to give the account a product. ProductType is sent
            // as the enum's name, and the following sync brings it to the device.
            await new HttpClient().PostAsync($"http://{StandInOnPort80.Loopback}:{Port}/standin/products", new StringContent("{\"Username\":\"ann@test.example\",\"ProductType\":\"ProSubscription\"}"));
            await device.Resolve<ISyncService>().Sync();

            Assert.Equal(BuildingProductType.ProSubscription, device.Resolve<IProductsService>().GetCurrentSubscription());
        }

        [Fact]
        public async Task ReservedIdsNeverCollide()
        {
            // Two devices share ann's account and one uses bob's. Each syncs again so its reserved
            // id ranges are stored locally.
            var devices = new[] { await LoggedInDevice("ann@test.example"), await LoggedInDevice("ann@test.example"), await LoggedInDevice("bob@test.example") };
            foreach (var device in devices) await device.Resolve<ISyncService>().Sync();

            // Ranges where EndId is not greater than StartId hold no ids and are dropped. Contact
            // must have at least one range, so the loop below can't pass vacuously.
            var ranges = devices.SelectMany(d => d.Resolve<IBuildingDatabase>().Table<ReservedIdRange>().ToList()).Where(r => r.EndId > r.StartId).ToList();
            Assert.Contains(ranges, r => r.TableName == nameof(Contact));
            foreach (var table in ranges.GroupBy(r => r.TableName))
            {
                // EndId is exclusive here: a range with StartId 100 and EndId 150 yields ids 100
                // to 149, fifty in all.
                var ids = table.SelectMany(r => Enumerable.Range(r.StartId, r.EndId - r.StartId)).ToList();
                // The counts match only if no id appears in two ranges of the same table, across
                // all three devices and both accounts.
                Assert.Equal(ids.Count, ids.Distinct().Count());
            }
        }
    }

    public class LoginTests : StandInTests
    {
        /// <summary>
        /// Builds the login view model from the device's own services, so DoLogin follows the same
        /// path as the app's screen. The username is fixed to ann's.
        /// </summary>
        private static LoginViewModel LoginScreen(TestDevice device, string password) =>
            new LoginViewModel(device.Resolve<ISyncService>(), device.Resolve<IErrorService>(), device.Resolve<IReadOnlyUserStoreService>(), device.Resolve<IAppProperties>(), device.Resolve<ILoginService>())
            {
                Username = "ann@test.example",
                Password = password
            };

        [Fact]
        public async Task NewAccountLogsInOnceActivated()
        {
            var device = NewDevice();
            Assert.True(await Register(device, "ann@test.example"));
            // The account exists but has not been activated yet, so login must report
            // AccountNotActivated.
            Assert.Equal(ErrorType.AccountNotActivated, (await LoginScreen(device, "secret").DoLogin()).Code);

            await Activate("ann@test.example");

            // The view model reports success as ErrorType.None, whereas ILoginService returns Ok.
            Assert.Equal(ErrorType.None, (await LoginScreen(device, "secret").DoLogin()).Code);
            // A successful login must also fill the template Structure table, so an empty table
            // means the initial data never arrived.
            Assert.NotEmpty(device.Resolve<IBuildingDatabase>().Table<Milanor.Building.App.Model.Table.Template.Structure>().ToList());
        }

        [Fact]
        public async Task WrongPasswordIsToldApart()
        {
            await LoggedInDevice("ann@test.example");

            // The account exists on the server, so a fresh device with the wrong password must get
            // InvalidPassword. It must not get an activation or unknown-account error.
            Assert.Equal(ErrorType.InvalidPassword, (await LoginScreen(NewDevice(), "wrong").DoLogin()).Code);
        }
    }

    public class ReportTests : StandInTests
    {
        [Fact]
        public async Task FinishedInspectionGetsItsReportFromTheServer()
        {
            var device = await LoggedInDevice("ann@test.example");
            var inspections = device.Resolve<IInspectionService>();
            // The address uses BE, the country the device's Locale reports.
            var address = new Address { Street = "Main street", HouseNumber = 1, ZipCode = "1000", City = "Brussels", Country = CountryType.BE };
            await device.Resolve<IAddressService>().Add(address);
            var building = new Structure { Type = StructureType.Building, Label = "Main building", AddressId = address.Id, Reference = "B-1" };
            await device.Resolve<IStructureService>().Add(building);
            // The current login executes the inspection, and it starts InProgress so that Finish
            // can complete it.
            var inspection = await inspections.CreateNewInspection(new Inspection { RootStructureId = building.Id.Value, Type = InspectionType.CheckUp, FlowStatus = InspectionFlowStatus.InProgress, ExecutorLoginId = device.Resolve<IBuildingDatabase>().CurrentLoginId });
            await inspections.Finish(inspection.Id.Value, new List<Contact>(), false);

            // The sync asks for the reports without waiting for them; a later sync brings them.
            for (var attempt = 0; attempt < 20 && !inspections.GetGeneratedReportTypes(inspection.Id.Value).Any(); attempt++)
            {
                // At most 20 rounds with a 500 ms pause each, so about ten seconds before the
                // assertions below fail.
                await device.Resolve<ISyncService>().Sync();
                await Task.Delay(500);
            }

            // A finished CheckUp inspection must produce exactly one report type, FullReport.
            Assert.Equal(new[] { ReportType.FullReport }, inspections.GetGeneratedReportTypes(inspection.Id.Value));
            // Single fails if the device holds no PDF medium or more than one.
            var pdf = device.Resolve<IBuildingDatabase>().Table<Multimedium>().Single(m => m.Type == MultimediumType.Pdf);
            var bytes = await new HttpClient().GetByteArrayAsync($"http://{StandInOnPort80.Loopback}:{Port}/public/filestore.ashx?reference={pdf.FileStoreReference}");
            // The downloaded file must begin with the ASCII text %PDF.
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(bytes, 0, 4));
        }
    }

    /// <summary>One app instance: the app's data layer with a device's settings in memory.</summary>
    public class TestDevice
    {
        private readonly IContainer _container;

        public TestDevice(string folder, int serverPort, bool online = true)
        {
            Directory.CreateDirectory(folder);
            var builder = new ContainerBuilder();
            // The device's own fakes are registered here. NetworkClient receives this instance so
            // its handler can read BeforeSend at send time, including changes made after
            // construction.
            builder.AddAppDAL(new Properties(folder), new Connectivity(online), new NetworkClient(serverPort, this), new Locale(), new Location());
            _container = builder.Build();
            // Runs before any test uses a service, so the device's database in folder is ready
            // first.
            Resolve<ILoginService>().InitDatabase();
        }

        public T Resolve<T>() => _container.Resolve<T>();

        /// <summary>Runs on the app's side before each request goes to the server.</summary>
        public Action<HttpRequestMessage> BeforeSend { get; set; }

        private class Properties(string folder) : AppProperties
        {
            /// <summary>
            /// Every setting lives in this dictionary only and disappears with the device.
            /// ServerType is set before any other setting.
            /// </summary>
            private readonly Dictionary<PropertyType, string> _values = new Dictionary<PropertyType, string> { [PropertyType.ServerType] = nameof(Milanor.Building.Common.Enums.ServerType.AndroidSimulator) };
            /// <summary>
            /// Each device gets a new GUID, so no two devices share a token.
            /// </summary>
            private readonly string _deviceToken = Guid.NewGuid().ToString();

            protected override string GetLibraryPath() => folder;
            public override string DeviceToken => _deviceToken;
            protected override void SetInt(PropertyType type, int? value) => SetString(type, value?.ToString());
            /// <summary>
            /// Int settings are stored as strings. A missing or unparsable value reads back as
            /// null.
            /// </summary>
            protected override int? GetInt(PropertyType type) => int.TryParse(GetString(type), out var value) ? value : null;
            protected override void SetString(PropertyType type, string value) => _values[type] = value;
            protected override string GetString(PropertyType type) => _values.TryGetValue(type, out var value) ? value : null;
            protected override void DeleteProperty(PropertyType type) => _values.Remove(type);
            protected override Platform Platform => Platform.Android;
            protected override string DeviceName => "Test device";
            protected override string DeviceType => "Phone";
            protected override string OSVersion => "14";
            protected override string DeviceManufacturer => "Test";
            protected override string DeviceModel => "Test";
        }

        private class Connectivity(bool online) : AppConnectivity
        {
            /// <summary>
            /// A device built with online false reports no connection at all.
            /// </summary>
            public override NetworkStatus InternetConnectionStatus() => online ? NetworkStatus.ReachableViaWiFiNetwork : NetworkStatus.NotReachable;
        }

        /// <summary>As the Android stand-in does, sends the emulator's host address and the file store to this machine's loopback.</summary>
        private class NetworkClient(int serverPort, TestDevice device) : INetworkClientService
        {
            /// <summary>
            /// Each call builds a new handler chain. GZip responses are decompressed by the inner
            /// HttpClientHandler.
            /// </summary>
            public HttpMessageHandler GetHttpClientHandler(TimeSpan? timeout = null) =>
                new LoopbackHandler(serverPort, device) { InnerHandler = new HttpClientHandler { AutomaticDecompression = System.Net.DecompressionMethods.GZip } };
        }

        private class LoopbackHandler(int serverPort, TestDevice device) : DelegatingHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // The hook runs before any rewrite, so it sees the URI the app built. The path
                // test in LogRecordedDuringTheUploadIsKeptForTheNext works either way because only
                // scheme, host and port change.
                device.BeforeSend?.Invoke(request);
                // Requests for these two hosts go to the local server over plain HTTP on its port.
                // Any other host passes through unchanged.
                if (request.RequestUri.Host == "10.0.2.2" || request.RequestUri.Host == "filestore-dev.example")
                    request.RequestUri = new UriBuilder(request.RequestUri) { Scheme = "http", Host = StandInOnPort80.Loopback, Port = serverPort }.Uri;
                return base.SendAsync(request, cancellationToken);
            }
        }

        private class Locale : ILocaleService
        {
            /// <summary>
            /// Every device reports BE and English, whatever machine runs the tests.
            /// </summary>
            public CountryType GetCountryType() => CountryType.BE;
            public LanguageType GetLanguageType() => LanguageType.English;
        }

        private class Location : ILocationService
        {
            public void InitializeIfNeeded() { }
            public void StartUpdatingLocation() { }
            /// <summary>
            /// No position is ever available; the default value is returned.
            /// </summary>
            public Milanor.Building.Common.Model.Location CurrentLocation => default;
        }
    }
}
