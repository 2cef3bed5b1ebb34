/*
 * Drives building, site, floor and unit jobs through the device host, each test with an account of
 * its own. Run registers the user, grants a product unless given null, signs in through the chosen
 * server and fails on any crash before returning the output. The command constants compose the
 * creation wizard and its done step, so a test reads as a chain of steps. Assertions match list
 * rows printed as "[index] field | field", and split the output on "> screen" to compare
 * successive screens, with index 0 being the text before the first one.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Rules.Business;
using Xunit;

namespace MilanorBuilding.Tests
{
    /// <summary>
    /// Jobs of buildings and sites and of their floors and units, through the device from the program's start.
    /// </summary>
    [Collection("device")]
    public class JobsBTests
    {
        private readonly StandInOnPort80 _server;

        public JobsBTests(StandInOnPort80 server) => _server = server;

        /// <summary>
        /// The fab opens the wizard, and panelLayout 0 chooses a building where CreateSite chooses
        /// 1. The typed residence, reference and address come back in list rows as name, reference,
        /// then street and city.
        /// </summary>
        private const string CreateBuilding = "tap fab\nwait\ntap panelLayout 0\ntap \"Next\"\nwait\n" +
            "type residence_input Residentie Zon\ntype reference_input R1\ntype address_street_input Kerkstraat\ntype address_city_input Gent\ntap \"Next\"\nwait\n";

        /// <summary>
        /// A site has no reference field to fill.
        /// </summary>
        private const string CreateSite = "tap fab\nwait\ntap panelLayout 1\ntap \"Next\"\nwait\n" +
            "type residence_input Campus Noord\ntype address_street_input Dorpsstraat\ntype address_city_input Gent\ntap \"Next\"\nwait\n";

        /// <summary>Done step: "Setup building" (or "Add buildings" for a site) is option 0, "Go to dashboard" option 1.</summary>
        private const string SetUp = "tap label 0\nwait\n";
        private const string Dashboard = "tap label 1\nwait\n";

        /// <summary>From the building setup: a new floor with two common areas and two private units from templates, then back.</summary>
        private const string FloorWithUnits = "select \"Add Building layer\" 1\nwait\ntap \"Add Common area\"\nwait\ntap label 0\nwait\ntap \"Add Common area\"\nwait\ntap label 1\nwait\n" +
            "tap \"Add Private unit\"\nwait\ntap label 0\nwait\ntap \"Add Private unit\"\nwait\ntap label 1\nwait\nback\nwait\n";

        /// <summary>Logs a new account in through the device and runs the commands; a business product only when given.</summary>
        private async Task<string> Run(string user, string commands, string product = "PremiumSubscription")
        {
            // Both server calls finish before the device starts, so the login finds the account
            // and its product.
            await _server.Account(user, "secret");
            // Passing null grants nothing, as the unpaid business test needs.
            if (product != null)
                await new HttpClient().PostAsync($"http://{StandInOnPort80.Loopback}/standin/products",
                    new StringContent($"{{\"Username\":\"{user}\",\"ProductType\":\"{product}\"}}", Encoding.UTF8, "application/json"));
            var output = Device.Run(Device.ChooseStandIn + $"type usernameInput {user}\ntype passwordInput secret\ntap loginBtn\nwait\n" + commands);
            Assert.DoesNotContain("[crash]", output);
            return output;
        }

        /// <summary>
        /// Unlike JobsATests.LastScreen, the result keeps "&gt; screen" itself. The commands must
        /// contain a screen command, since LastIndexOf returns -1 otherwise and Substring throws.
        /// </summary>
        private static string LastScreen(string output) => output.Substring(output.LastIndexOf("> screen", StringComparison.Ordinal));

        /// <summary>The Units product besides the one Run gives.</summary>
        private async Task GiveUnits(string user)
        {
            // Registers the user and grants Units before Run grants the default product, so the
            // device logs in with both products.
            await _server.Account(user, "secret");
            await new HttpClient().PostAsync($"http://{StandInOnPort80.Loopback}/standin/products",
                new StringContent($"{{\"Username\":\"{user}\",\"ProductType\":\"Units\"}}", Encoding.UTF8, "application/json"));
        }

        [Fact]
        public async Task UnpaidBusinessGetsNoBuildingsTab()
        {
            // With no product, the app opens on the settings tab, and the last screen must not
            // mention Buildings.
            var output = await Run("b0@test.example", "screen", product: null);

            Assert.Contains("== MainTabActivity [SettingsFragment]", output);
            Assert.DoesNotContain("Buildings", LastScreen(output));
        }

        [Fact]
        public async Task SearchFiltersTheBuildingList()
        {
            // The building is searched in lowercase, then by a word it lacks. screens[1] must list
            // it, so matching ignores case, and screens[2] must list no row at all.
            var output = await Run("b7@test.example", CreateBuilding + Dashboard + "back\nwait\ntype search_src_text zon\nwait\nscreen\ntype search_src_text Kapel\nwait\nscreen");

            var screens = output.Split("> screen");
            Assert.Contains("[0] Residentie Zon | R1 | Kerkstraat, Gent", screens[1]);
            Assert.DoesNotContain("[0]", screens[2]);
        }

        [Fact]
        public async Task WizardCreatesABuildingAndOpensItsDashboard()
        {
            var output = await Run("b8@test.example", CreateBuilding + Dashboard + "screen");

            Assert.Contains("[activity] BuildingDetailActivity", output);
            Assert.Contains("Toolbar \"Residentie Zon\"", LastScreen(output));
        }

        /// <summary>A letter typed after the house number is kept as its extension.</summary>
        [Fact]
        public async Task WizardKeepsTheLetterOfAHouseNumber()
        {
            var output = await Run("b8n@test.example", "tap fab\nwait\ntap panelLayout 0\ntap \"Next\"\nwait\ntype residence_input Residentie Zon\ntype reference_input R1\n" +
                                                       "type address_street_input Kerkstraat\ntype address_number_input 12a\ntype address_city_input Gent\ntap \"Next\"\nwait\n" + Dashboard + "back\nwait\nscreen");

            // The number typed as 12a shows in the row as 12/a.
            Assert.Contains("[0] Residentie Zon | R1 | Kerkstraat 12/a, Gent", LastScreen(output));
        }

        [Fact]
        public async Task WizardStaysOnTheAddressStepWithoutResidenceOrStreet()
        {
            // Next is pressed with nothing typed, so the residence stays empty and the done step
            // with its dashboard option never appears.
            var output = await Run("b8r@test.example", "tap fab\nwait\ntap panelLayout 0\ntap \"Next\"\nwait\ntap \"Next\"\nwait\nscreen");

            Assert.Contains("residence_input TextInputEditText \"\"", LastScreen(output));
            Assert.DoesNotContain("Go to dashboard", LastScreen(output));
        }

        [Fact]
        public async Task BuildingAddedToASiteIsListedUnderTheSite()
        {
            // Add on the site setup opens a new building. After two backs, the site's building
            // list shows that building by street and city.
            var output = await Run("b9@test.example", CreateSite + SetUp + "tap \"Add\"\nwait\nscreen\nback\nwait\nback\nwait\nscreen");

            Assert.Contains("[activity] BuildingEditActivity", output);
            Assert.Contains("Toolbar \"Buildings on Campus Noord\"", LastScreen(output));
            Assert.Contains("[0] Dorpsstraat, Gent", LastScreen(output));
        }

        [Fact]
        public async Task DuplicatingABuildingAddsACopyToTheList()
        {
            // A long tap on row 0 plus a confirmed dialog duplicates the building, and the copy
            // must be the second row with a Copy suffix.
            var output = await Run("b10@test.example", CreateBuilding + Dashboard + "back\nwait\nlongtap list 0\nwait\ndialog positive\nwait\nscreen");

            Assert.Contains("[1] Residentie Zon - Copy", LastScreen(output));
        }

        [Fact]
        public async Task DashboardTileOpensTheBuildingLogbook()
        {
            // The dashboard is printed before the tap so its View Logbook tile can be checked.
            // Tapping title 11 must then open the logbook of this building.
            var output = await Run("b11@test.example", CreateBuilding + Dashboard + "screen\ntap title 11\nwait\nscreen");

            Assert.Contains("title TextView \"View Logbook\"", output);
            Assert.Contains("Toolbar \"Logbook\" \"Residentie Zon\"", LastScreen(output));
        }

        [Fact]
        public async Task EditedBuildingNameIsSavedOnLeaving()
        {
            // The new name is typed and the screen is left with back, with no explicit save, and
            // the list must show the new name.
            var output = await Run("b12@test.example", CreateBuilding + SetUp + "type residence_input Residentie Maan\nback\nwait\nback\nwait\nscreen");

            Assert.Contains("== MainTabActivity [BuildingsFragment]", LastScreen(output));
            Assert.Contains("[0] Residentie Maan | R1 | Kerkstraat, Gent", LastScreen(output));
        }

        [Fact]
        public async Task SiteSetupShowsTheNewSite()
        {
            var output = await Run("b13@test.example", CreateSite + SetUp + "screen");

            Assert.Contains("== SiteEditActivity", LastScreen(output));
            Assert.Contains("residence_input TextInputEditText \"Campus Noord\"", LastScreen(output));
        }

        [Fact]
        public async Task DeletedBuildingLeavesTheList()
        {
            var output = await Run("b14@test.example", CreateBuilding + Dashboard + "menu \"Delete Building\"\nwait\ndialog positive\nwait\nscreen");

            Assert.Contains("== MainTabActivity [BuildingsFragment]", LastScreen(output));
            Assert.DoesNotContain("Residentie Zon", LastScreen(output));
        }

        /// <summary>Deleted from its setup, the building leaves the list, and Back opens no screen of it again.</summary>
        [Fact]
        public async Task BuildingDeletedFromItsSetupLeavesNoScreenOfIt()
        {
            // screens[1] follows the delete and screens[2] follows the next back, which must not
            // return to the deleted building's dashboard.
            var output = await Run("b14s@test.example", CreateBuilding + SetUp + "menu \"Delete Building\"\nwait\ndialog positive\nwait\nscreen\nback\nwait\nscreen");

            var screens = output.Split("> screen");
            Assert.Contains("== MainTabActivity [BuildingsFragment]", screens[1]);
            Assert.DoesNotContain("Residentie Zon", screens[1]);
            Assert.DoesNotContain("BuildingDetailActivity", screens[2]);
        }

        [Fact]
        public async Task NewBuildingLayerIsListedInTheBuildingSetup()
        {
            // The new layer's own screen shows its name, and the setup then lists it.
            var output = await Run("b15@test.example", CreateBuilding + SetUp + "select \"Add Building layer\" 1\nwait\nscreen\nback\nwait\nscreen");

            Assert.Contains("Toolbar \"Ground floor\"", output);
            Assert.Contains("structure_label TextView \"Ground floor\"", LastScreen(output));
        }

        [Fact]
        public async Task FloorDraggedToTheTopKeepsItsPlace()
        {
            // drag structure_handle 1 0 moves the second row to the top. Reopening through Edit
            // Building shows whether that order was saved.
            var output = await Run("b16d@test.example", CreateBuilding + SetUp + "select \"Add Building layer\" 1\nwait\nback\nwait\n" +
                "drag structure_handle 1 0\nback\nwait\nmenu \"Edit Building\"\nwait\nscreen");

            var screen = LastScreen(output);
            Assert.Contains("== BuildingEditActivity", screen);
            // The index comparison requires the Ground floor label before the Floor label, and the
            // screen text is the failure message.
            Assert.True(screen.IndexOf("structure_label TextView \"Ground floor\"") < screen.IndexOf("structure_label TextView \"Floor\""), screen);
        }

        [Fact]
        public async Task CommonAreaIsAddedToTheFloorFromATemplate()
        {
            var output = await Run("b16@test.example", CreateBuilding + SetUp + "select \"Add Building layer\" 1\nwait\ntap \"Add Common area\"\nwait\ntap label 1\nwait\nscreen");

            Assert.Contains("structure_label TextView \"Staircase\"", LastScreen(output));
        }

        [Fact]
        public async Task UnitSurfaceIsSavedOnLeaving()
        {
            // The surface is typed, left with back and the unit opened again, so the value shown
            // is the stored one.
            var output = await Run("b17@test.example", CreateBuilding + SetUp + "select \"Add Building layer\" 1\nwait\ntap \"Add Common area\"\nwait\ntap label 1\nwait\n" +
                "tap structure_label 0\nwait\ntype structure_area_value 12.5\nback\nwait\ntap structure_label 0\nwait\nscreen");

            Assert.Contains("== StructureEditActivity", LastScreen(output));
            Assert.Contains("structure_area_value TextInputEditText \"12.5\"", LastScreen(output));
        }

        [Fact]
        public async Task MeterAddedFromTheMeterReadingTileIsListed()
        {
            // Opens the meter reading tile, confirms its first option, then uses the empty list's
            // button and picks Water from the popup. The new meter must be row 1 of the meters
            // list.
            var output = await Run("b20@test.example", CreateBuilding + Dashboard + "tap title 6\nwait\ntap recyclerOptions 0\nwait\ndialog positive\nwait\n" +
                "tap emptyListView_fab\nwait\npopup Water\nwait\nwait\ndialog positive\nwait\nscreen");

            Assert.Contains("[activity] BuildingMetersActivity", output);
            Assert.Contains("[1] Water", LastScreen(output));
        }

        [Fact]
        public async Task UnitsProductOpensTheUnitList()
        {
            await GiveUnits("b21@test.example");
            // With Units granted, the second tab must be the unit list.
            var output = await Run("b21@test.example", "select tabs 1\nwait\nscreen");

            Assert.Contains("== MainTabActivity [UnitListFragment]", LastScreen(output));
            Assert.Contains("(1) Units *", LastScreen(output));
        }
        [Fact]
        public async Task CheckpointMadeMandatoryIsCountedOnTheUnit()
        {
            // Ticking the mandatory box of the checkpoint at index 2 must raise the unit's count
            // from one mandatory checkpoint to two.
            var output = await Run("b18@test.example", CreateBuilding + SetUp + "select \"Add Building layer\" 1\nwait\ntap \"Add Common area\"\nwait\ntap label 1\nwait\n" +
                "tap structure_label 0\nwait\ntap \"4 Visible, 1 Mandatory\"\nwait\ntap checkpoint_checkbox2 2\nwait\nback\nwait\nscreen");

            Assert.Contains("[activity] StructureCheckPointsEditActivity", output);
            Assert.Contains("\"4 Visible, 2 Mandatory\"", LastScreen(output));
        }

        [Fact]
        public async Task ElementsOfAUnitAreAddedRenamedAndDeletedAndListedAgain()
        {
            // screens[1] shows the element group before any change. Then Radiator is added, Walls
            // is renamed and the element behind IconView#1 is deleted, so screens[2] must show the
            // rename and the new element under Heating, and no Floor covering.
            var output = await Run("b19@test.example", CreateBuilding + SetUp + "select \"Add Building layer\" 1\nwait\ntap \"Add Private unit\"\nwait\ntap label 0\nwait\n" +
                "tap \"Apartment\"\nwait\ntap TextView#3\nwait\nscreen\ntap \"Add Element\" 1\nwait\ntype TextInputEditText#0 Radiator\ndialog positive\nwait\n" +
                "tap \"Walls\"\nwait\ntype TextInputEditText#0 Plastered walls\ndialog positive\nwait\ntap IconView#1\nwait\ndialog positive\nwait\nback\nwait\ntap TextView#3\nwait\nscreen");

            var screens = output.Split("> screen");
            Assert.Contains("[0] Basic element group | Walls | IconView#0 | Floor covering | IconView#1 | Add Element", screens[1]);
            Assert.Contains("[0] Basic element group | Plastered walls | IconView#0 | Add Element", screens[2]);
            Assert.Contains("| Heating | IconView#3 | Radiator | IconView#4 | Add Element", screens[2]);
            Assert.DoesNotContain("Floor covering", screens[2]);
        }

        [Fact]
        public async Task FloorHoldsCommonAreasAndPrivateUnitsFromTemplates()
        {
            await GiveUnits("b16u@test.example");
            var output = await Run("b16u@test.example", CreateBuilding + SetUp + FloorWithUnits + "screen\ntap \"Ground floor\"\nwait\nscreen\nback\nwait\nback\nwait\nback\nwait\nselect tabs 3\nwait");
            // Fetches the server's copy of the structures after the sync that the last tab change
            // triggers in the device run.
            var structures = await JobsETests.OnServer("b16u@test.example", "Structures");

            var screens = output.Split("> screen");
            // The floor row sums its contents: the private units are counted, and the common areas
            // are named.
            Assert.Contains("structure_label TextView \"Ground floor\"\n  structure_description TextView \"2 Private units, Entrance hall, Staircase\"", screens[1]);
            Assert.Contains("Entrance hall\"\n  structure_description TextView \"\"\n  structure_handle IconView\n  structure_label TextView \"Staircase\"", screens[2]);
            Assert.Contains("Apartment\"\n  structure_description TextView \"\"\n  structure_handle IconView\n  structure_label TextView \"Shop\"", screens[2]);
            Assert.Contains("[toast] Sync Completed", output);
            // Among the server's structures, those whose Type parses to a private-unit type must
            // be exactly Apartment then Shop, in that order.
            Assert.Equal(new[] { "Apartment", "Shop" }, structures.Where(s => StructureBusinessRules.IsPrivateUnit(Enum.Parse<StructureType>((string)s["Type"]))).Select(s => (string)s["Label"]));
        }

        [Fact]
        public async Task FloorIsDuplicatedWithItsUnitsAndTheCopyDeleted()
        {
            // stepper_button_row and the dialog duplicate the floor as Floor 1 with the same
            // contents. The copy is then opened and deleted, which leaves the original.
            var output = await Run("b16d@test.example", CreateBuilding + SetUp + FloorWithUnits + "tap \"Ground floor\"\nwait\ntap stepper_button_row\nwait\ndialog positive\nwait\nscreen\n" +
                "tap \"Floor 1\"\nwait\nmenu \"Delete Building layer\"\nwait\ndialog positive\nwait\nscreen");

            var screens = output.Split("> screen");
            Assert.Contains("structure_label TextView \"Floor 1\"\n  structure_description TextView \"2 Private units, Entrance hall, Staircase\"", screens[1]);
            Assert.DoesNotContain("structure_label TextView \"Floor 1\"", screens[2]);
            Assert.Contains("structure_label TextView \"Ground floor\"", screens[2]);
        }

        [Fact]
        public async Task OtherPartsOfTheBuildingOpenAndKeepTheirNames()
        {
            var output = await Run("b12o@test.example", CreateBuilding + SetUp + "tap \"Utilities\"\nwait\nback\nwait\ntap \"Terrain\"\nwait\nback\nwait\n" +
                "tap \"Building envelope\"\nwait\nback\nwait\nscreen");

            // Splitting gives one more piece than the marker's count, so minus one counts the
            // opened screens: three, one for each part.
            Assert.Equal(3, output.Split("[activity] BuildingLayerEditActivity").Length - 1);
            // No toast may appear in the output from the first of these taps on.
            Assert.DoesNotContain("[toast]", output.Substring(output.IndexOf("tap \"Utilities\"", StringComparison.Ordinal)));
            Assert.Contains("\"Utilities\"\n  structure_description TextView \"\"\n  structure_label TextView \"Terrain\"\n  structure_description TextView \"\"\n" +
                "  structure_label TextView \"Meter\"\n  structure_description TextView \"\"\n  structure_label TextView \"Building envelope\"", LastScreen(output));
        }

        [Fact]
        public async Task MetersOpenFromTheBuildingSetupOnceAMeterExists()
        {
            // Once a meter exists, the setup's Meter entry must open the meters list.
            var output = await Run("b20m@test.example", CreateBuilding + Dashboard + "tap title 6\nwait\ntap recyclerOptions 0\nwait\ndialog positive\nwait\n" +
                "tap emptyListView_fab\nwait\npopup Water\nwait\nwait\ndialog positive\nwait\nback\nwait\nmenu \"Edit Building\"\nwait\ntap \"Meter\"\nwait\nscreen");

            Assert.Contains("== BuildingMetersActivity", LastScreen(output));
            Assert.Contains("[1] Water", LastScreen(output));
        }

        [Fact]
        public async Task UnitListTileAndUnitsTabListThePrivateUnitsAndOpenAUnit()
        {
            await GiveUnits("b21t@test.example");
            // Uses the building's Unit list tile, opens the Shop row, then goes out to the Units
            // tab. screens 1 to 3 are the tile's list, the unit's own screen and the tab's list.
            var output = await Run("b21t@test.example", CreateBuilding + SetUp + FloorWithUnits + "back\nwait\ntap \"Unit list\"\nwait\nscreen\ntap Items 2\nwait\nscreen\n" +
                "back\nwait\nback\nwait\nback\nwait\nselect tabs 1\nwait\nscreen");

            var screens = output.Split("> screen");
            Assert.Contains("== UnitListActivity", screens[1]);
            Assert.Contains("[1] Apartment | Living Unit", screens[1]);
            Assert.Contains("[2] Shop | Commercial Unit", screens[1]);
            Assert.Contains("Toolbar \"Residentie Zon - Shop\"", screens[2]);
            Assert.Contains("TitleLabel TextView \"View Logbook\"", screens[2]);
            Assert.Contains("== MainTabActivity [UnitListFragment]", screens[3]);
            Assert.Contains("[2] Shop | Commercial Unit", screens[3]);
        }
    }
}
