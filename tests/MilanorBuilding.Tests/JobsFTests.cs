using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace MilanorBuilding.Tests
{
    /// <summary>
    /// Jobs of checkpoints, issues and meters, run on the device from the program's start.
    /// </summary>
    [Collection("device")]
    public class JobsFTests
    {
        private readonly StandInOnPort80 _server;

        public JobsFTests(StandInOnPort80 server) => _server = server;

        /// <summary>
        /// A business with a subscription (given by the stand-in's own call), its login on a fresh device and a building
        /// made with the wizard: the commands end on the building's dashboard.
        /// </summary>
        private async Task<string> Dashboard(string user, params string[] moreProducts)
        {
            await _server.Account(user, "secret");
            foreach (var productType in moreProducts.Prepend("PremiumSubscription"))
            {
                var product = $"{{\"Username\":\"{user}\",\"ProductType\":\"{productType}\"}}";
                (await new HttpClient().PostAsync($"http://{StandInOnPort80.Loopback}/standin/products", new StringContent(product, Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();
            }
            return Device.ChooseStandIn + $"type usernameInput {user}\ntype passwordInput secret\ntap loginBtn\nwait\n" +
                   "tap fab\nwait\ntap panelLayout\ntap \"Next\"\nwait\ntype residence_input Main\ntype address_street_input Kerkstraat\n" +
                   "type address_city_input Antwerpen\ntap \"Next\"\nwait\ntap label 1\nwait\n";
        }

        /// <summary>
        /// From the dashboard: a meter reading with no meters offers the building's meters, where a water and a gas meter
        /// are added; back on the dashboard the meter reading starts.
        /// </summary>
        private const string StartMeterReading = "tap title 6\nwait\ntap recyclerOptions 0\nwait\ndialog positive\nwait\n" +
                                                 "tap emptyListView_fab\nwait\npopup Water\nwait\ndialog positive\nwait\ntap fab\nwait\npopup Gas\nwait\ndialog positive\nwait\n" +
                                                 "back\nwait\ntap title 6\nwait\ntap recyclerOptions 0\nwait\n";

        /// <summary>In a meter reading: a new water meter, named in its editor.</summary>
        private const string AddWaterMeter = "tap fab\npopup Water\nwait\ntype EditText#0 Garden tap\ndialog positive\nwait\n";

        /// <summary>From the dashboard: a checklist inspection (the stand-in's one checklist starts directly).</summary>
        private const string StartChecklist = "tap title 2\nwait\ntap recyclerOptions 0\nwait\n";

        /// <summary>Leaves the inspection without ending it and continues it from the dashboard.</summary>
        private const string LeaveAndContinue = "back\nwait\ntap recyclerOptions 1\nwait\n{0}\nwait\ntap recyclerOptions 0\nwait\n";

        /// <summary>
        /// From the dashboard: a floor with a common area (Staircase) and a private unit (Shop) from templates, then the
        /// building's walkthrough (Inspect). Its tree: the building, its meters, the first floor, this floor, the other parts.
        /// </summary>
        private const string StartWalkthrough = "menu \"Edit Building\"\nwait\nselect \"Add Building layer\" 1\nwait\ntap \"Add Common area\"\nwait\ntap label 1\nwait\n" +
                                                "tap \"Add Private unit\"\nwait\ntap label 1\nwait\nback\nwait\nback\nwait\ntap title 0\nwait\ntap recyclerOptions 0\nwait\n";

        /// <summary>From the walkthrough's tree (folded again whenever a detail is left): the Staircase's detail, the Shop's.</summary>
        private const string OpenStaircase = "tap textTitle 3\nwait\ntap textTitle 4\nwait\ntap arrow\nwait\n";
        private const string OpenShop = "tap textTitle 3\nwait\ntap textTitle 5\nwait\ntap textTitle 6\nwait\ntap arrow\nwait\n";

        /// <summary>From a detail of the walkthrough: the inspection left open, then a sync.</summary>
        private const string LeaveAndSync = "back\nwait\nback\nwait\ntap recyclerOptions 1\nwait\nback\nwait\nselect tabs 2\nwait\n";

        private const string AddDirectIssue = "tap title 7\nwait\ntype CenteredTextInputEditText#1 Crack in the wall\ntap \"Save\"\nwait\n";

        /// <summary>The part of the output after the last command given.</summary>
        private static string Last(string output) => output[output.LastIndexOf("\n> ", StringComparison.Ordinal)..];

        /// <summary>A comment on a checkpoint (after a value) stays with the inspection when it is continued later.</summary>
        [Fact]
        public async Task CheckpointCommentIsKeptForTheContinuedInspection()
        {
            var output = Device.Run(await Dashboard("f36@test.example") + StartChecklist + "tap secondToggle 2\nwait\ntap MoreButton\npopup 0\nwait\n" +
                                    "type CommentInput Extinguisher missing\nwait\n" + string.Format(LeaveAndContinue, "tap title 2") + "screen");

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("== ChecklistInspectionActivity", Last(output));
            Assert.Contains("CommentInput TextInputEditText \"Extinguisher missing\"", Last(output));
        }

        /// <summary>In the walkthrough, a value and a comment on a common area's checkpoint and on a private unit's are kept for the continued inspection and reach the server.</summary>
        [Fact]
        public async Task WalkthroughCheckpointsOfACommonAreaAndAUnitAreKeptAndSynced()
        {
            const string user = "f36w@test.example";
            var output = Device.Run(await Dashboard(user) + StartWalkthrough + OpenStaircase + "tap firstToggle 0\nwait\ntap MoreButton\npopup 0\nwait\ntype CommentInput Loose handrail\nwait\nback\nwait\n" +
                                    OpenShop + "tap secondToggle 1\nwait\ntap MoreButton 1\npopup 0\nwait\ntype CommentInput Damp corner\nwait\nback\nwait\n" +
                                    string.Format(LeaveAndContinue, "tap title 0") + OpenStaircase + "screen\nback\nwait\n" + OpenShop + "screen\n" + LeaveAndSync);
            var checkPoints = await JobsETests.OnServer(user, "InspectionCheckPoints");

            var screens = output.Split("> screen");
            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("== InspectionSplitViewActivity [InspectionCheckPointListFragment", screens[1]);
            Assert.Contains("CommentInput TextInputEditText \"Loose handrail\"", screens[1]);
            Assert.Contains("== InspectionSplitViewActivity [InspectionPrivateUnitDetailFragment", screens[2]);
            Assert.Contains("CommentInput TextInputEditText \"Damp corner\"", screens[2]);
            Assert.Contains(checkPoints, c => (string)c["Value"] == "Functioning" && (string)c["Comment"] == "Loose handrail");
            Assert.Contains(checkPoints, c => (string)c["Value"] == "NotOk" && (string)c["Comment"] == "Damp corner");
        }

        [Fact]
        public async Task PhotoTakenOnACheckpointIsCounted()
        {
            var output = Device.Run(await Dashboard("f37@test.example") + StartChecklist + "tap MoreButton\npopup 1\nwait\n" +
                                    "tap TakePictureIconView\nwait\ntap takePictureImageView\nwait\ntap closeTextView\nwait\nback\nwait\nscreen");

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("MultimediaCountTextView TextView \"1\"", Last(output));
        }

        [Fact]
        public async Task IssueFromACheckpointIsShownUnderIt()
        {
            var output = Device.Run(await Dashboard("f38@test.example") + StartChecklist + "tap MoreButton\npopup 2\nwait\nscreen\n" +
                                    "type CenteredTextInputEditText#1 Extinguisher expired\ntap \"Save\"\nwait\nscreen");

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("TextView \"Fire extinguisher valid until\"", output);
            Assert.Contains("title TextView \"Extinguisher expired\"", Last(output));
        }

        [Fact]
        public async Task DirectIssueFromTheDashboardKeepsItsObservation()
        {
            var output = Device.Run(await Dashboard("f39@test.example") + AddDirectIssue + "tap title 8\nwait\ntap recyclerView 1\nwait\nscreen");

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("CenteredTextInputEditText#1 CenteredTextInputEditText \"Crack in the wall\"", Last(output));
        }

        /// <summary>An issue opened from the issue list is changed and saved again.</summary>
        [Fact]
        public async Task IssueIsEditedFromTheIssueList()
        {
            var output = Device.Run(await Dashboard("f40@test.example") + AddDirectIssue + "tap title 8\nwait\ntap recyclerView 1\nwait\n" +
                                    "type CenteredTextInputEditText#1 Wide crack in the wall\ntap \"Save\"\nwait\ntap recyclerView 1\nwait\nscreen");

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("CenteredTextInputEditText#1 CenteredTextInputEditText \"Wide crack in the wall\"", Last(output));
        }

        /// <summary>A job added to a new issue keeps the observation typed before it, which is then saved with the issue.</summary>
        [Fact]
        public async Task ObservationTypedBeforeAJobIsAddedIsKept()
        {
            var output = Device.Run(await Dashboard("f40j@test.example") + "tap title 7\nwait\ntype CenteredTextInputEditText#1 Crack in the wall\ntap \"Add Job\"\nwait\n" +
                                    "tap \"Save\"\nwait\ntap title 8\nwait\ntap recyclerView 1\nwait\nscreen");

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("CenteredTextInputEditText#1 CenteredTextInputEditText \"Crack in the wall\"", Last(output));
            Assert.Contains("actionPanelView IssuePanelView", Last(output));
        }

        /// <summary>An issue on the server (after a sync) can no longer be deleted; resolving it takes it off the open issues.</summary>
        [Fact]
        public async Task SyncedIssueIsResolvedNotDeleted()
        {
            var output = Device.Run(await Dashboard("f41@test.example") + AddDirectIssue + "back\nwait\nselect tabs 2\nwait\ntap list 0\nwait\n" +
                                    "tap title 8\nwait\ntap recyclerView 1\nwait\nscreen\ntap \"Resolve\"\nwait\ndialog positive\nwait\nscreen");

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("Button \"Resolve\"", output);
            Assert.DoesNotContain("Button \"Delete\"", output);
            Assert.Contains("This building has no issues.", Last(output));
        }

        [Fact]
        public async Task NewIssueIsDeletedFromTheIssueList()
        {
            var output = Device.Run(await Dashboard("f42@test.example") + AddDirectIssue + "tap title 8\nwait\ntap recyclerView 1\nwait\ntap \"Delete\"\nwait\nscreen");

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("== BuildingIssueListActivity", Last(output));
            Assert.Contains("This building has no issues.", Last(output));
        }

        /// <summary>
        /// A job given to an element of a common area opens the job's editor: one job's instructions are kept when the
        /// editor is left, another job is deleted there; the server gets the first only.
        /// </summary>
        [Fact]
        public async Task ElementJobIsEditedOrDeletedInItsEditor()
        {
            const string user = "f43@test.example";
            var output = Device.Run(await Dashboard(user) + StartWalkthrough + OpenStaircase + "tap typeOfJobView 0\npopup 0\nwait\nscreen\ntype CenteredTextInputEditText#0 Repaint the walls\n" +
                                    "back\nwait\ntap typeOfJobView 1\npopup 0\nwait\ntap \"Delete\"\nwait\n" + LeaveAndSync);

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("== InspectionSplitViewActivity [InspectionCheckPointListFragment, MultimediaFragment, IssueActionEditFragment]", output);
            Assert.Equal("Repaint the walls", (string)Assert.Single(await JobsETests.OnServer(user, "MaintenanceActions"))["Instructions"]);
        }

        [Fact]
        public async Task IssueListShowsTheBuildingsIssuesAndFiltersThem()
        {
            var output = Device.Run(await Dashboard("f44@test.example") + AddDirectIssue + "tap title 8\nwait\nscreen\ntype search_src_text Leak\nwait\nscreen");
            var list = output[output.LastIndexOf("> tap title 8", StringComparison.Ordinal)..output.LastIndexOf("> type search_src_text", StringComparison.Ordinal)];

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("[1] Crack in the wall - Main", list);
            Assert.DoesNotContain("[1]", Last(output));
        }

        /// <summary>A unit's issue list opens on the unit; once the user clears the location, the issues of the building's other units show.</summary>
        [Fact]
        public async Task UnitIssueListKeepsTheLocationTheUserCleared()
        {
            var output = Device.Run(await Dashboard("f44u@test.example", "Units") + "menu \"Edit Building\"\nwait\nselect \"Add Building layer\" 1\nwait\n" +
                                    "tap \"Add Private unit\"\nwait\ntap label 0\nwait\ntap \"Add Private unit\"\nwait\ntap label 1\nwait\nback\nwait\nback\nwait\n" +
                                    "tap \"Unit list\"\nwait\ntap Items 2\nwait\ntap \"Add direct issue to building\"\nwait\ntype CenteredTextInputEditText#1 Broken shop window\ntap \"Save\"\nwait\n" +
                                    "back\nwait\ntap Items 1\nwait\ntap \"Issue list\"\nwait\ntap structureFilter\nwait\ndialog positive\nwait\nscreen");

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("== BuildingIssueListActivity", Last(output));
            Assert.Contains("Broken shop window - Shop", Last(output));
        }

        /// <summary>A private unit of the walkthrough lists the elements of its element groups; a job given to one is saved with the element's issue.</summary>
        [Fact]
        public async Task ElementJobOfAPrivateUnitIsSaved()
        {
            const string user = "f45@test.example";
            var output = Device.Run(await Dashboard(user) + StartWalkthrough + OpenShop + "screen\ntap typeOfJobView 2\npopup 0\nwait\n" + LeaveAndSync);
            var structures = await JobsETests.OnServer(user, "Structures");
            var issue = Assert.Single(await JobsETests.OnServer(user, "Issues"));

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("label TextView \"Walls\"\n  typeOfJobView", output);
            Assert.Contains("label TextView \"Smoke detector\"\n  typeOfJobView", output);
            Assert.Single(await JobsETests.OnServer(user, "MaintenanceActions"));
            Assert.Equal("Shop", (string)structures.Single(s => (int)s["Id"] == (int)issue["StructureId"])["Label"]);
            Assert.Equal("Lighting", (string)structures.Single(s => (int)s["Id"] == (int)issue["ElementStructureId"])["Label"]);
        }

        /// <summary>A meter of the private unit, added from the walkthrough's meters, is read in the unit's detail; the reading is kept.</summary>
        [Fact]
        public async Task MeterReadingInsideAPrivateUnitIsKept()
        {
            var output = Device.Run(await Dashboard("h52u@test.example") + StartWalkthrough + "tap textTitle 1\nwait\ntap arrow\nwait\ntap fab\npopup Water\nwait\n" +
                                    "tap \"Private unit\"\nwait\ntap \"Main\"\nwait\ntap \"Ground floor\"\nwait\ntap \"Private unit\"\nwait\ntap \"Shop\"\nwait\ndialog positive\nwait\nback\nwait\n" +
                                    OpenShop + "type value 4321\nback\nwait\n" + OpenShop + "screen");

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("== InspectionSplitViewActivity [InspectionPrivateUnitDetailFragment", Last(output));
            Assert.Contains("value TextInputEditText \"4321\"", Last(output));
        }

        /// <summary>A reading is stored when the focus moves on to the next meter, the last one when the screen is left; the continued inspection shows both.</summary>
        [Fact]
        public async Task MeterReadingsOfTwoMetersAreKeptForTheContinuedInspection()
        {
            var output = Device.Run(await Dashboard("h52@test.example") + StartMeterReading + "type value 0 1234\ntype value 1 5678\n" +
                                    "back\nwait\ntap recyclerOptions 1\nwait\ntap title 6\nwait\ntap recyclerOptions 0\nwait\nscreen");

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("== MetersDetailActivity", Last(output));
            Assert.Contains("[1] Water | 1234 |", Last(output));
            Assert.Contains("[2] Gas | 5678 |", Last(output));
        }

        [Fact]
        public async Task MeterIsDeletedFromTheBuildingsMeters()
        {
            var output = Device.Run(await Dashboard("h55@test.example") + "tap title 6\nwait\ntap recyclerOptions 0\nwait\ndialog positive\nwait\n" +
                                    "type EditText#0 Kitchen gas\ndialog positive\nwait\ntap metersList 1\nwait\ndialog negative\nwait\ndialog positive\nwait\nscreen");

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("This building has no meters.", Last(output));
        }

        /// <summary>Without the Pixometer product a reading offers no scan (the row has no reading icon).</summary>
        [Fact]
        public async Task MeterAddedInTheInspectionIsListedForReading()
        {
            var output = Device.Run(await Dashboard("h54@test.example") + StartMeterReading + AddWaterMeter + "screen");

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("] Garden tap #meterView #MeterReadingView #imageView #valueLayout", Last(output));
        }

        /// <summary>The scan itself is the meter-reading SDK's (a stand-in here): the app's part ends where its scanning screen starts.</summary>
        [Fact]
        public async Task PixometerScanStartsWithTheChosenMeterLook()
        {
            var output = Device.Run(await Dashboard("h53@test.example", "Pixometer") + StartMeterReading + "tap MeterReadingIcon\nwait\nscreen\ndialog 2\nwait\nscreen");

            Assert.DoesNotContain("[crash]", output);
            Assert.Contains("[dialog] Select meter type", output);
            Assert.Contains("[activity] PixoMeterReadingActivity", output);
            Assert.Contains("== PixoMeterReadingActivity", Last(output));
        }
    }
}
