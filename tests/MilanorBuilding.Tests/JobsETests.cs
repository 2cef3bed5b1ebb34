using System;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Milanor.Building.Common.Enums;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MilanorBuilding.Tests
{
    /// <summary>
    /// Inspections and their finish, from the program's start on the device.
    /// </summary>
    [Collection("device")]
    public class JobsETests
    {
        private const string Api = "/Milanor.Building.Web.AppService/api";
        /// <summary>
        /// Tab 1 and list entry 0 open the dashboard of the account's only building; "tap title N"
        /// then picks a dashboard tile by index.
        /// </summary>
        private const string Dashboard = "select tabs 1\nwait\ntap list 0\nwait\n";
        /// <summary>
        /// Tile 0 of the dashboard, then option 0, starts the building's walkthrough; several tests
        /// press "back" after it to reach the finish options.
        /// </summary>
        private const string StartWalkthrough = Dashboard + "tap title 0\nwait\ntap recyclerOptions 0\nwait\n";
        /// <summary>
        /// Picks "Inspect" in the new-inspection dialog and confirms the date picker, then the
        /// dialog itself; without the date step, the dialog stays open.
        /// </summary>
        private const string PlanInspect = "tap newButton\nwait\ntap CenteredTextInputEditText#0\npopup Inspect\nwait\ntap DateTimeEditText#0\nwait\ndialog positive\nwait\ndialog positive\nwait\n";
        /// <summary>
        /// Tab 3 is used as the sync step: the plan and cancel tests call OnServer only after
        /// running it.
        /// </summary>
        private const string Sync = "select tabs 3\nwait\n";
        /// <summary>A building made with the wizard, its setup, a new floor with a common area from a template (Staircase).</summary>
        private const string FloorWithStaircase = "tap fab\nwait\ntap panelLayout 0\ntap \"Next\"\nwait\ntype residence_input Residentie Zon\n" +
                                                  "type address_street_input Kerkstraat\ntype address_city_input Gent\ntap \"Next\"\nwait\ntap label 0\nwait\n" +
                                                  "select \"Add Building layer\" 1\nwait\ntap \"Add Common area\"\nwait\ntap label 1\nwait\n";
        /// <summary>
        /// Counter shared by every test in the class; it gives each AccountWithBuilding call its
        /// own user name and row ids.
        /// </summary>
        private static int _accounts;
        private readonly StandInOnPort80 _server;

        public JobsETests(StandInOnPort80 server) => _server = server;

        private static string Url(string path) => $"http://{StandInOnPort80.Loopback}{path}";

        private static HttpRequestMessage AppCall(string user, string path, JObject body)
        {
            // The password goes out as the lowercase hex SHA-1 of "secret", the same password
            // every account here is registered with.
            var hash = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes("secret"))).ToLowerInvariant();
            var request = new HttpRequestMessage(HttpMethod.Post, Url(Api + path)) { Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json") };
            // Basic authentication of "user:hash" in Latin-1, then Base64.
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.Latin1.GetBytes($"{user}:{hash}")));
            return request;
        }

        /// <summary>
        /// An account whose business has a product (the stand-in's own call) and one building, made
        /// elsewhere (as by the web portal) and sent through the two-way sync: address, building,
        /// its entrance and floor.
        /// </summary>
        private async Task<string> AccountWithBuilding(string product = "PremiumSubscription", bool floor = true, string extraProduct = null)
        {
            // Interlocked keeps the count unique even when called from concurrent tests; the first
            // call gets n = 1.
            var n = Interlocked.Increment(ref _accounts);
            var user = $"inspector{n}@test.example";
            await _server.Account(user, "secret");
            // Null products are skipped, so product: null leaves the business with no product at
            // all, and extraProduct adds a second one such as "Intake".
            foreach (var given in new[] { product, extraProduct }.Where(p => p != null))
                await new HttpClient().PostAsync(Url("/standin/products"), new StringContent($"{{\"Username\":\"{user}\",\"ProductType\":\"{given}\"}}", Encoding.UTF8, "application/json"));
            // Each account gets its own block of 100 ids, of which at most three are used: for n =
            // 3, the address and building are 7000300, the entrance 7000301 and the floor 7000302.
            var id = 7000000 + 100 * n;
            // The building row points at the address and names itself as its own
            // BuildingStructureId; the entrance hangs under it through ParentStructureId.
            var rows = new JObject
            {
                ["Addresses"] = new JArray(new JObject { ["Id"] = id, ["Street"] = "Kerkstraat", ["HouseNumber"] = 1, ["ZipCode"] = "9000", ["City"] = "Gent", ["Country"] = "BE" }),
                ["Structures"] = new JArray(
                    new JObject { ["Id"] = id, ["Label"] = "Kerkstraat 1", ["Type"] = "Building", ["AddressId"] = id, ["BuildingStructureId"] = id },
                    new JObject { ["Id"] = id + 1, ["Label"] = "Entrance", ["Type"] = "Entrance", ["ParentStructureId"] = id, ["BuildingStructureId"] = id })
            };
            // With floor: false, the building has only its entrance, which is the setup behind the
            // "no building layers" test.
            if (floor)
                ((JArray)rows["Structures"]).Add(new JObject { ["Id"] = id + 2, ["Label"] = "Floor", ["Type"] = "Floor", ["ParentStructureId"] = id, ["BuildingStructureId"] = id });
            // The rows are sent as CreatedEntities with no modified ones, as if the app itself had
            // made them.
            var response = await new HttpClient().SendAsync(AppCall(user, "/sync/twoway", new JObject { ["CreatedEntities"] = rows, ["ModifiedEntities"] = new JObject() }));
            // Unlike the product posts, the sync push is status-checked, so a rejected building
            // fails the test here.
            response.EnsureSuccessStatusCode();
            return user;
        }

        /// <summary>An account whose business has the subscription (the stand-in's own call) and nothing else.</summary>
        private async Task Subscribed(string user)
        {
            // Registers the account and a PremiumSubscription only; the tests using it build their
            // building in the app.
            await _server.Account(user, "secret");
            await new HttpClient().PostAsync(Url("/standin/products"), new StringContent($"{{\"Username\":\"{user}\",\"ProductType\":\"PremiumSubscription\"}}", Encoding.UTF8, "application/json"));
        }

        /// <summary>The rows of a two-way list the server holds for the business.</summary>
        internal static async Task<JArray> OnServer(string user, string list)
        {
            // An empty push, so the reply's CreatedEntities carries what the server holds for this
            // business.
            var response = await new HttpClient().SendAsync(AppCall(user, "/sync/twoway", new JObject { ["CreatedEntities"] = new JObject(), ["ModifiedEntities"] = new JObject() }));
            // Indexing a JObject by a missing name gives null, so a list absent from the reply
            // comes back as null rather than throwing here.
            return (JArray)JObject.Parse(await response.Content.ReadAsStringAsync())["CreatedEntities"][list];
        }

        private static string Run(string user, string commands) =>
            Device.Run(Device.ChooseStandIn + $"type usernameInput {user}\ntype passwordInput secret\ntap loginBtn\nwait\n" + commands);

        private static string Last(string output) => output.Split("> screen")[^1];

        [Fact]
        public async Task CompletedTabListsTheFinishedInspection()
        {
            var user = await AccountWithBuilding();

            // Starts and leaves the walkthrough, finishes the inspection and confirms, then opens
            // tab 1 of the inspections list, the completed one.
            var output = Run(user, StartWalkthrough + "back\nwait\ntap recyclerOptions 0\nwait\nmenu Finish\nwait\ntap Finish\nwait\ndialog positive\nwait\nselect tabLayout 1\nwait\nscreen");

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("[0] Inspect | Complete", Last(output));
        }

        [Fact]
        public async Task InspectTileStartsTheWalkthroughOfTheBuilding()
        {
            var user = await AccountWithBuilding();

            // The split view shows both the building title and its floor, the one pushed as
            // "Floor".
            var output = Run(user, StartWalkthrough + "screen");

            Assert.Contains("[activity] InspectionSplitViewActivity", output);
            Assert.Contains("textTitle TextView \"Kerkstraat 1\"", Last(output));
            Assert.Contains("textTitle TextView \"Floor\"", Last(output));
        }

        [Fact]
        public async Task MeterReadingWithoutMetersOffersAddingMeters()
        {
            var user = await AccountWithBuilding();

            // Tile 6 is the meter reading; with no meters a dialog offers to add them, and its
            // positive answer opens the building's meter list.
            var output = Run(user, Dashboard + "tap title 6\nwait\ntap recyclerOptions 0\nwait\nscreen\ndialog positive\nwait");

            Assert.Contains("[dialog] Meter reading \"No meters\"", Last(output));
            Assert.Contains("[activity] BuildingMetersActivity", output);
            Assert.DoesNotContain("MetersDetailActivity", output);
        }

        [Fact]
        public async Task UnpaidBusinessGetsNoBuildingsAndNoInspections()
        {
            // No product is posted, yet the building is still pushed through sync.
            var user = await AccountWithBuilding(product: null);

            var output = Run(user, "screen");

            // With no product, the app lands on the settings tab after login; the last screen must
            // not contain "(2)".
            Assert.Contains("== MainTabActivity [SettingsFragment]", output);
            Assert.DoesNotContain("(2)", Last(output));
        }

        [Fact]
        public async Task PlannedInspectionIsListedAndSynced()
        {
            var user = await AccountWithBuilding();

            // The inspection is planned, screened, then synced, so OnServer sees it.
            var output = Run(user, PlanInspect + "screen\n" + Sync);

            Assert.Contains("[0] Inspect | Planned", Last(output));
            var inspection = Assert.Single(await OnServer(user, "Inspections"));
            Assert.Equal(InspectionFlowStatus.Planned, Status(inspection));
            // A missing or null ScheduledOn casts to null, so this checks that a date was actually
            // stored.
            Assert.NotNull((DateTime?)inspection["ScheduledOn"]);
        }

        [Fact]
        public async Task PlanningWithoutADateKeepsTheDialogOpen()
        {
            var user = await AccountWithBuilding();

            // Same as PlanInspect without the date picker; confirming leaves InspectionEditDialog
            // open and plans nothing.
            var output = Run(user, "tap newButton\nwait\ntap CenteredTextInputEditText#0\npopup Inspect\nwait\ndialog positive\nwait\nscreen");

            Assert.Contains("== MainTabActivity [InspectionsFragment, InspectionEditDialog]", Last(output));
            Assert.Contains("No inspections to do", Last(output));
        }

        [Fact]
        public async Task PlannedInspectionStartsFromTheList()
        {
            var user = await AccountWithBuilding();

            // The planned inspection is opened from the list at row 0 and started with option 0,
            // leading to the walkthrough.
            var output = Run(user, PlanInspect + "tap recycler_view 0\nwait\ntap recyclerOptions 0\nwait\nscreen");

            Assert.Contains("[activity] InspectionSplitViewActivity", output);
            Assert.Contains("textTitle TextView \"Kerkstraat 1\"", Last(output));
        }

        [Fact]
        public async Task CancelledInspectionLeavesTheListAndIsCancelledOnTheServer()
        {
            var user = await AccountWithBuilding();

            // Option 2 on the planned row, confirmed, cancels it; the sync afterwards carries the
            // cancellation to the server.
            var output = Run(user, PlanInspect + "tap recycler_view 0\nwait\ntap recyclerOptions 2\nwait\ndialog positive\nwait\nscreen\n" + Sync);

            Assert.Contains("No inspections to do", Last(output));
            Assert.Equal(InspectionFlowStatus.Cancelled, Status(Assert.Single(await OnServer(user, "Inspections"))));
        }

        [Fact]
        public async Task FloorCommentOfTheWalkthroughReachesTheServer()
        {
            var user = await AccountWithBuilding();

            // Opens the floor node, types a comment on the detail, backs out twice and finishes;
            // the finish itself sends the comment, as no Sync step follows.
            var output = Run(user, StartWalkthrough + "tap textTitle 1\nwait\ntap arrow\nwait\nscreen\ntype EditText#0 Cracked tiles\nback\nwait\nback\nwait\ntap recyclerOptions 0\nwait\nmenu Finish\nwait\ntap Finish\nwait\ndialog positive\nwait");

            Assert.Contains("InspectionFloorDetailFragment", output);
            Assert.Contains("[toast] Inspection finished", output);
            Assert.Equal("Cracked tiles", (string)Assert.Single(await OnServer(user, "StructureInspectionComments"))["Comment"]);
        }

        /// <summary>
        /// A walkthrough of a building set up in the app (a floor holding a common area and a private unit, the building's
        /// meters): each node opens the detail of its kind, titled with the node.
        /// </summary>
        [Fact]
        public async Task EachNodeOfTheWalkthroughOpensItsOwnDetail()
        {
            const string user = "e33@test.example";
            await Subscribed(user);
            // Six navigation prefixes, paired in order with the details below: the building
            // itself, the floor, the floor's staircase, the floor's private units, the shop under
            // them, and the meters. Each prefix is followed by the arrow tap, a screen and "back".
            var open = new[] { "", "tap textTitle 3\nwait\n", "tap textTitle 3\nwait\ntap textTitle 4\nwait\n", "tap textTitle 3\nwait\ntap textTitle 5\nwait\n",
                               "tap textTitle 3\nwait\ntap textTitle 5\nwait\ntap textTitle 6\nwait\n", "tap textTitle 1\nwait\n" };

            // Adds a private unit to the floor, backs out to the dashboard and starts the
            // walkthrough before visiting the nodes.
            var output = Run(user, FloorWithStaircase + "tap \"Add Private unit\"\nwait\ntap label 1\nwait\nback\nwait\nback\nwait\ntap title 0\nwait\ntap recyclerOptions 0\nwait\n" +
                                   string.Concat(open.Select(node => node + "tap arrow\nwait\nscreen\nback\nwait\n")));

            var details = new[] { ("InspectionBuildingDetailFragment", "Residentie Zon"), ("InspectionFloorDetailFragment", "Ground floor"), ("InspectionCheckPointListFragment", "Staircase"),
                                  ("InspectionPrivateUnitsDetailFragment", "Private units"), ("InspectionPrivateUnitDetailFragment", "Shop"), ("InspectionMetersDetailFragment", "Meters") };
            // The text before the first marker is dropped, leaving one segment per visited node.
            var screens = output.Split("> screen")[1..];
            // Checking the count first makes the Zip pair every detail with exactly one screen.
            Assert.Equal(details.Length, screens.Length);
            foreach (var ((fragment, title), screen) in details.Zip(screens))
            {
                Assert.Contains("== InspectionSplitViewActivity [" + fragment, screen);
                Assert.Contains($"Toolbar#0 Toolbar \"Inspect - {title}\"", screen);
            }
        }

        [Fact]
        public async Task BuildingWithoutFloorsOffersABuildingLayerInsteadOfAWalkthrough()
        {
            // A building without floors offers a dialog to add a building layer instead of opening
            // the walkthrough.
            var user = await AccountWithBuilding(floor: false);

            var output = Run(user, StartWalkthrough + "screen");

            Assert.DoesNotContain("[activity] InspectionSplitViewActivity", output);
            Assert.Contains("[dialog] Inspect \"No building layers popup title\"", Last(output));
            Assert.Contains("positive: Add building layer", Last(output));
        }

        /// <summary>
        /// A quick audit of a building with a common area made from a template: the area's checkpoints (no checklist
        /// section) are listed with the checklist's; one gets a value, the mandatory ones too, and the audit finishes.
        /// </summary>
        [Fact]
        public async Task QuickAuditListsTheStructuresCheckpointsAndFinishes()
        {
            const string user = "e29@test.example";
            await Subscribed(user);

            // Opens the quick audit, toggles checkpoints 0, 10 and 11, and presses Finish twice
            // before confirming; the assertions expect the mandatory smoke detector checkpoint
            // among those answered.
            var output = Run(user, FloorWithStaircase + "back\nwait\nback\nwait\ntap \"QuickAudit\"\nwait\ntap recyclerOptions 0\nwait\nscreen\ntap firstToggle 0\nwait\ntap firstToggle 10\nwait\n" +
                                   "tap firstToggle 11\nwait\nmenu Finish\nwait\nmenu Finish\nwait\ntap Finish\nwait\ndialog positive\nwait");

            Assert.DoesNotContain("[toast] An unknown error occurred", output);
            Assert.Contains("Toolbar#0 Toolbar \"QuickAudit - Quick audit\"", output);
            Assert.Contains("LabelTextView TextView \"Lighting works\"", output);
            Assert.Contains("LabelTextView TextView \"Smoke detector present and working *\"", output);
            Assert.Contains("[toast] Inspection finished", output);
            // Looks for a checkpoint stored with no checklist node and the value "Ok", one that
            // belongs to the common area rather than the checklist.
            Assert.Contains(await OnServer(user, "InspectionCheckPoints"), c => (string)c["TemplateChecklistNodeId"] == null && (string)c["Value"] == "Ok");
        }

        [Fact]
        public async Task IntakeKeepsTheCommentOfTheBuilding()
        {
            // No floor, plus the Intake product, so the intake tile's screen has the comment field
            // at index 3.
            var user = await AccountWithBuilding(floor: false, extraProduct: "Intake");

            var output = Run(user, Dashboard + "tap title 0\nwait\ntap recyclerOptions 0\nwait\nscreen\ntype CenteredTextInputEditText#3 Roof leaks\nmenu Finish\nwait\ntap Finish\nwait\ndialog positive\nwait");

            Assert.Contains("Toolbar#0 Toolbar \"Intake - Kerkstraat 1\"", output);
            Assert.Contains("[toast] Inspection finished", output);
            Assert.Equal("Roof leaks", (string)Assert.Single(await OnServer(user, "StructureInspectionComments"))["Comment"]);
        }

        [Fact]
        public async Task ChecklistAnswerReachesTheServer()
        {
            var user = await AccountWithBuilding();

            // Tile 2 opens the checklist; toggling checkpoint 1 stores "NotRequired", which the
            // server must then hold.
            var output = Run(user, Dashboard + "tap title 2\nwait\ntap recyclerOptions 0\nwait\nscreen\ntap firstToggle 1\nwait\nmenu Finish\nwait\nmenu Finish\nwait\ntap Finish\nwait\ndialog positive\nwait");

            Assert.Contains("Toolbar#0 Toolbar \"Checklist - General check-up\"", output);
            Assert.Contains("[toast] Inspection finished", output);
            Assert.Contains(await OnServer(user, "InspectionCheckPoints"), c => (string)c["Value"] == "NotRequired");
        }

        [Fact]
        public async Task FinishFromTheWalkthroughShowsTheSummary()
        {
            var user = await AccountWithBuilding();

            // Leaving the walkthrough and choosing option 0 opens the summary; with nothing
            // entered it says there are no issues.
            var output = Run(user, StartWalkthrough + "back\nwait\ntap recyclerOptions 0\nwait\nscreen");

            Assert.Contains("[activity] InspectionSummaryActivity", output);
            Assert.Contains("TextView_Placeholder TextView \"No issues\"", Last(output));
        }

        [Fact]
        public async Task EmptyMandatoryCheckpointsBlockTheFinish()
        {
            var user = await AccountWithBuilding();

            // Tile 5's inspection has mandatory checkpoints left empty: the first Finish lists
            // them, and the second is refused with a toast.
            var output = Run(user, Dashboard + "tap title 5\nwait\ntap recyclerOptions 0\nwait\nmenu Finish\nwait\nscreen\nmenu Finish\nwait");

            Assert.Contains("TextView#0 TextView \"Mandatory checkpoints\"", Last(output));
            Assert.Contains("[toast] Mandatory checkpoints error", output);
            Assert.DoesNotContain("InspectionFinishActivity", output);
        }

        [Fact]
        public async Task FinishedInspectionIsCompleteOnTheServerWithItsReport()
        {
            var user = await AccountWithBuilding();

            // The finish triggers its own sync, shown by the "Sync Completed" toast, so the server
            // is read without a Sync step.
            var output = Run(user, StartWalkthrough + "back\nwait\ntap recyclerOptions 0\nwait\nmenu Finish\nwait\ntap Finish\nwait\ndialog positive\nwait");

            Assert.Contains("[toast] Inspection finished", output);
            Assert.Contains("[toast] Sync Completed", output);
            var inspection = Assert.Single(await OnServer(user, "Inspections"));
            Assert.Equal(InspectionFlowStatus.Completed, Status(inspection));
            // The report is matched by InspectionId to the single inspection just checked.
            Assert.Contains(await OnServer(user, "InspectionDocuments"), d => (int)d["InspectionId"] == (int)inspection["Id"]);
        }

        /// <summary>A signature drawn on the finish screen is stored: reopened, the screen shows it signed (no pad, no Save).</summary>
        [Fact]
        public async Task SignatureDrawnOnTheFinishScreenIsSaved()
        {
            var user = await AccountWithBuilding();

            // The signature is drawn and saved, the finish screen left and reopened, so the last
            // screen shows its stored state.
            var output = Run(user, StartWalkthrough + "back\nwait\ntap recyclerOptions 0\nwait\nmenu Finish\nwait\n" +
                                   "draw DrawingCanvasView#0\ntap \"Save\"\nwait\nback\nwait\nmenu Finish\nwait\nscreen");

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("== InspectionFinishActivity", Last(output));
            Assert.DoesNotContain("DrawingCanvasView", Last(output));
            Assert.DoesNotContain("Button \"Save\"", Last(output));
            Assert.Contains("Button \"Clear\"", Last(output));
        }

        [Fact]
        public async Task PreviewShowsTheReportBeforeFinishing()
        {
            var user = await AccountWithBuilding();

            // The checklist gets one answer, then Finish is pressed twice and the report preview
            // opened from the finish screen.
            var output = Run(user, Dashboard + "tap title 2\nwait\ntap recyclerOptions 0\nwait\ntap firstToggle 1\nwait\nmenu Finish\nwait\nmenu Finish\nwait\n" +
                                   "tap \"Preview report\"\nwait\nscreen");

            Assert.DoesNotContain("[crash]", output);
            // Carriage returns are removed so the "\n" in the expected text matches on any line
            // ending.
            var page = Last(output).Replace("\r", "");
            // The segment after the marker begins with a newline, then the preview screen's
            // heading.
            Assert.StartsWith("\n== InspectionReportPreviewActivity", page);
            Assert.Contains("Kerkstraat 1", page);
            Assert.Contains("Heating installation serviced\nNot required", page);
        }

        /// <summary>The file store is served over https by another address here: the job is checked up to the download's hand-over.</summary>
        [Fact]
        public async Task CompletedInspectionOpensItsReportPdf()
        {
            var user = await AccountWithBuilding();

            // After finishing and syncing, the completed tab's row 0 is opened; the preview is
            // followed by the multimedia screen that takes the download.
            var output = Run(user, StartWalkthrough + "back\nwait\ntap recyclerOptions 0\nwait\nmenu Finish\nwait\ntap Finish\nwait\ndialog positive\nwait\n" + Sync + "select tabLayout 1\nwait\ntap recycler_view 0\nwait");

            Assert.Contains("[activity] InspectionReportPreviewActivity\n[activity] MultimediumActivity", output.Replace("\r", ""));
        }

        [Fact]
        public async Task LogbookListsTheFinishedInspection()
        {
            var user = await AccountWithBuilding();

            // After finishing, the dashboard is opened again and tile 11, the logbook, is
            // screened.
            var output = Run(user, StartWalkthrough + "back\nwait\ntap recyclerOptions 0\nwait\nmenu Finish\nwait\ntap Finish\nwait\ndialog positive\nwait\n" + Dashboard + "tap title 11\nwait\nscreen");

            Assert.Contains("== LogbookActivity", Last(output));
            Assert.Contains("tv_status TextView \"Complete\"", Last(output));
        }

        /// <summary>A flow status as the app reads it (the JSON may name it by one of its aliases).</summary>
        private static InspectionFlowStatus Status(JToken inspection) => Enum.Parse<InspectionFlowStatus>((string)inspection["FlowStatus"]);
    }
}
