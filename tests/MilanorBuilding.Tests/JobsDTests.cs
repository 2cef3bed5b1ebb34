/*
 * Drives the app end to end through Device.Run command scripts for two test classes: building
 * contacts and documents, and photos on the wizard's address step. Each test registers an account
 * on the shared StandInOnPort80 server and posts a subscription product to its /standin/products
 * call. It then runs one script that logs in, walks the building wizard and appends the test's own
 * commands. The returned text must hold no "[crash]" and is cut at each "> screen" marker, so
 * segment k holds what followed the k-th screen command. The documents test alone runs the device
 * twice over a shared home directory, putting files on the server between the runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace MilanorBuilding.Tests
{
    /// <summary>
    /// Contacts and the documents of a building and a contact, from the program's start: the login,
    /// a building made through the wizard, its dashboard.
    /// </summary>
    [Collection("device")]
    public class JobsDTests
    {
        private readonly StandInOnPort80 _server;

        public JobsDTests(StandInOnPort80 server) => _server = server;

        /// <summary>
        /// Script that opens Contacts, presses the add button and fills a contact named Jan Claes
        /// with phone, email and Type option 2, which the list assertions show as "Janitor". It
        /// stops on the create form; callers append "back", which leaves the form and saves the
        /// contact.
        /// </summary>
        private const string NewContact = "tap Contacts\nwait\ntap fab\nwait\ntype firstNameInput Jan\ntype lastNameInput Claes\n" +
                                          "type phoneInput 0470123456\ntype emailInput jan@claes.example\nselect Type 2\n";

        /// <summary>Logs in to a business holding the Pro subscription (contacts and documents) and opens a new building's dashboard.</summary>
        private async Task<string> OnDashboard(string user, string commands, string home = null)
        {
            // Each test passes its own user name, so every test gets a fresh account and business,
            // and list positions such as "[1] Jan Claes" do not depend on other tests.
            await _server.Account(user, "secret");
            // The product is posted as hand-built JSON; the call's status is checked, so a refused
            // product stops the test here rather than as a missing screen later.
            var product = $"{{\"Username\":\"{user}\",\"ProductType\":\"ProSubscription\"}}";
            (await new HttpClient().PostAsync($"http://{StandInOnPort80.Loopback}/standin/products", new StringContent(product, Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();

            var output = Device.Run(Device.ChooseStandIn + $"type usernameInput {user}\ntype passwordInput secret\ntap loginBtn\nwait\n" +
                                    "tap fab\nwait\ntap panelLayout\ntap Next\nwait\ntype residence_input Rose Court\ntype address_street_input Main Street\n" +
                                    "type address_number_input 5\ntype address_zip_input 1000\ntype address_city_input Brussels\ntap Next\nwait\n" +
                                    "tap \"Go to dashboard\"\nwait\n" + commands, home);
            // Every script through this helper is checked for a crash first, so the callers'
            // assertions only see runs that reached their end.
            Assert.DoesNotContain("[crash]", output);
            return output;
        }

        /// <summary>
        /// Index ^1 takes the text after the last "&gt; screen" marker; with no screen command in
        /// the script, the whole output comes back.
        /// </summary>
        private static string LastScreen(string output) => output.Split("> screen")[^1];

        [Fact]
        public async Task SearchFiltersTheBuildingContacts()
        {
            // The first screen is taken with "zzz" in the search box, the second with "cla", so
            // screens[1] and screens[2] hold the filtered list for each query.
            var output = await OnDashboard("d22@test.example", NewContact + "back\nwait\ntype search_src_text zzz\nwait\nscreen\ntype search_src_text cla\nwait\nscreen");

            var screens = output.Split("> screen");
            Assert.Contains("== BuildingContactListActivity", screens[1]);
            Assert.DoesNotContain("Jan Claes", screens[1]);
            Assert.Contains("[1] Jan Claes | Janitor | 0470123456 | jan@claes.example", screens[2]);
        }

        [Fact]
        public async Task NewContactIsListedWithTheBuilding()
        {
            // The added contact is reached through the list after "back", so the last screen shows
            // whether the new contact is listed.
            var output = await OnDashboard("d23@test.example", NewContact + "back\nwait\nscreen");

            Assert.Contains("[activity] ContactCreateActivity", output);
            Assert.Contains("[1] Jan Claes | Janitor | 0470123456 | jan@claes.example", LastScreen(output));
        }

        /// <summary>The building editor's add spinner offers each way once: a new contact, then the same one linked again.</summary>
        [Fact]
        public async Task BuildingEditorAddsANewContactAndLinksAnExistingOne()
        {
            // "Add Contact" option 0 makes a new contact with Type 2; option 1 links the same
            // contact again by tapping its name, picking Type 1 and confirming the dialog. The
            // contact then appears twice, once per function.
            var output = await OnDashboard("d24@test.example", "menu \"Edit Building\"\nwait\nscreen\nselect \"Add Contact\" 0\nwait\ntype firstNameInput Jan\n" +
                                                              "type lastNameInput Claes\nselect Type 2\nback\nwait\nselect \"Add Contact\" 1\nwait\ntap \"Jan Claes\"\nwait\n" +
                                                              "select Type 1\ndialog positive\nwait\nscreen");

            // The first screen lists the add spinner's two options, index 0 and index 1, which the
            // later select commands use.
            Assert.Contains("EnumSpinner`1#0 EnumSpinner`1\n    (0) New *\n    (1) Link\n  TextView", output.Split("> screen")[1]);
            Assert.Contains("[0] Jan Claes | Janitor", LastScreen(output));
            Assert.Contains("[1] Jan Claes | Owner", LastScreen(output));
        }

        [Fact]
        public async Task ContactWithoutNameOrCompanyIsNotSaved()
        {
            // Only a phone number and a type are filled; because "back" does not leave the create
            // form, the last screen still shows ContactCreateActivity.
            var output = await OnDashboard("d23r@test.example", "tap Contacts\nwait\ntap fab\nwait\ntype phoneInput 0470123456\nselect Type 2\nback\nwait\nscreen");

            Assert.Contains("== ContactCreateActivity", LastScreen(output));
        }

        [Fact]
        public async Task ContactDetailShowsItsFunctionAndBecomesAFavourite()
        {
            // The first screen is the contact's detail; "menu 0" is the first menu item, and after
            // "back" the second screen is the list again.
            var output = await OnDashboard("d25@test.example", NewContact + "back\nwait\ntap list 1\nwait\nscreen\nmenu 0\nwait\nback\nwait\nscreen");

            var screens = output.Split("> screen");
            Assert.Contains("== ContactLinkActivity", screens[1]);
            Assert.Contains("Title TextView \"Jan Claes\"", screens[1]);
            Assert.Contains("Type TextView \"Janitor\"", screens[1]);
            Assert.Contains("Path TextView \"Rose Court\"", screens[1]);
            // Favourites are listed under a star instead of their initial.
            Assert.Contains("[0] ★", screens[2]);
        }

        [Fact]
        public async Task ContactIsDeletedOnceItsFunctionIsRemoved()
        {
            // The first delete, made while the contact still has a function, is refused with the
            // message checked below. The neutral and then positive dialog answers on the Type
            // field come next, and the second delete is confirmed, leaving the building's list
            // empty.
            var output = await OnDashboard("d26d@test.example", NewContact + "back\nwait\ntap list 1\nwait\ntap Title\nwait\nmenu 0\nwait\nscreen\n" +
                                                               "dialog positive\nback\nwait\ntap Type\nwait\ndialog neutral\nwait\ndialog positive\nwait\n" +
                                                               "tap Title\nwait\nmenu 0\nwait\ndialog positive\nwait\nscreen");

            Assert.Contains("Unable to delete the contact because it has one or more functions assigned to it", output.Split("> screen")[1]);
            var screen = LastScreen(output);
            Assert.Contains("== BuildingContactListActivity", screen);
            Assert.Contains("This building has no contacts.", screen);
        }

        [Fact]
        public async Task EditedContactIsSavedAndListed()
        {
            // Two backs are needed: one leaves the edit form and saves, the other leaves the
            // contact detail, ending on the list that is screened.
            var output = await OnDashboard("d26@test.example", NewContact + "back\nwait\ntap list 1\nwait\ntap Title\nwait\ntype lastNameInput Claessens\nback\nwait\nback\nwait\nscreen");

            Assert.Contains("[activity] ContactEditActivity", output);
            Assert.Contains("[1] Jan Claessens | Janitor | 0470123456", LastScreen(output));
        }

        [Fact]
        public async Task CallAndMailHandTheContactToTheDiallerAndMail()
        {
            // No screen command: the assertions read the intents the two taps hand out, a DIAL
            // with a tel: URI and a SENDTO with a mailto: URI.
            var output = await OnDashboard("d27@test.example", NewContact + "back\nwait\ntap list 1\nwait\ntap NumberLayout\ntap EmailLayout");

            Assert.Contains("{android.intent.action.DIAL tel:0470123456}", output);
            Assert.Contains("{android.intent.action.SENDTO mailto:jan@claes.example}", output);
        }

        /// <summary>The stand-in's own call that stands for the maker's web portal: a PDF document put on a building or contact.</summary>
        private static async Task PutDocument(string user, string on, string name, string label, string file)
        {
            // The field named by on ("building" or "contact") carries the name of the building or
            // contact to attach to. The file part holds only a PDF header and end marker, enough
            // to be sent and opened as application/pdf.
            var form = new MultipartFormDataContent
            {
                { new StringContent(user), "username" }, { new StringContent(name), on }, { new StringContent(label), "label" },
                { new ByteArrayContent(Encoding.ASCII.GetBytes("%PDF-1.4\n%%EOF\n")), "file", file }
            };
            (await new HttpClient().PostAsync($"http://{StandInOnPort80.Loopback}/standin/documents", form)).EnsureSuccessStatusCode();
        }

        [Fact]
        public async Task DocumentsPutOnTheBuildingAndItsContactAreListedAndOpen()
        {
            // A fresh temporary directory is given to both device runs, and the expected download
            // paths below are built from it.
            var home = Directory.CreateTempSubdirectory("device").FullName;
            // Makes the building and its contact, then backs out to the main tabs. The output is
            // dropped, but OnDashboard has already checked it for a crash.
            await OnDashboard("d51@test.example", NewContact + "back\nwait\nback\nwait\nback\nwait\nselect tabs 2\nwait", home);
            // The documents are put only after the first run, so the second run must fetch them
            // from the server.
            await PutDocument("d51@test.example", "building", "Rose Court", "Floor plan", "plan.pdf");
            await PutDocument("d51@test.example", "building", "Rose Court", "Energy certificate", "certificate.pdf");
            await PutDocument("d51@test.example", "contact", "Jan Claes", "Lease", "lease.pdf");

            // This run has no login commands and depends on what the first run left in the shared
            // home. Tab 3 is the tab JobsETests uses as its sync step. The script opens the
            // documents, then "tap list 1" opens the second document, the certificate. It then
            // screens the contact's detail and taps its "Lease" document.
            var output = Device.Run("select tabs 3\nwait\nselect tabs 1\nwait\ntap list 0\nwait\ntap Documents\nwait\nscreen\ntap list 1\nwait\n" +
                                    "back\nwait\ntap Contacts\nwait\ntap list 1\nwait\nscreen\ntap \"Lease\"\nwait", home);

            Assert.DoesNotContain("[crash]", output);
            var screens = output.Split("> screen");
            // screens[1] is the building's document list, in the order the two documents were put.
            Assert.Contains("== BuildingDocumentListActivity [BuildingDocumentListFragment]", screens[1]);
            Assert.Contains("[0] Floor plan", screens[1]);
            Assert.Contains("[1] Energy certificate", screens[1]);
            // Opening a document hands a VIEW intent for a file under the home's Download folder,
            // named as the file was put.
            Assert.Contains($"[intent] android.intent.action.VIEW file://{home}/Download/certificate.pdf application/pdf", output);
            Assert.Contains("TitleView TextView \"Lease\"", screens[2]);
            Assert.Contains($"[intent] android.intent.action.VIEW file://{home}/Download/lease.pdf application/pdf", output);
        }
    }
}

namespace MilanorBuilding.Tests
{
    /// <summary>
    /// Photos in the multimedia panel of the building wizard's address step, from the program's start.
    /// </summary>
    [Collection("device")]
    public class JobsGTests
    {
        private readonly StandInOnPort80 _server;

        public JobsGTests(StandInOnPort80 server) => _server = server;

        /// <summary>
        /// Taps the camera icon, then the capture image view, adding one photo to the panel.
        /// </summary>
        private const string TakePhoto = "tap TakePictureIconView\nwait\ntap takePictureImageView\nwait\n";

        /// <summary>Logs in (no product needed for a building) and opens the wizard's address step with its photo panel.</summary>
        private async Task<string> OnAddressStep(string user, string commands)
        {
            // The account gets the Lite subscription; the script then stops after the wizard's
            // first Next, on the address step holding the photo panel.
            await _server.Account(user, "secret");
            var product = $"{{\"Username\":\"{user}\",\"ProductType\":\"LiteSubscription\"}}";
            (await new HttpClient().PostAsync($"http://{StandInOnPort80.Loopback}/standin/products", new StringContent(product, Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();

            // Unlike the dashboard helper, the wizard is not finished, so commands run on
            // BuildingOrSiteCreateActivity.
            var output = Device.Run(Device.ChooseStandIn + $"type usernameInput {user}\ntype passwordInput secret\ntap loginBtn\nwait\n" +
                                    "tap fab\nwait\ntap panelLayout\ntap Next\nwait\n" + commands);
            Assert.DoesNotContain("[crash]", output);
            return output;
        }

        private static string LastScreen(string output) => output.Split("> screen")[^1];

        [Fact]
        public async Task PhotoTakenWithTheCameraIsListed()
        {
            var output = await OnAddressStep("g46@test.example", TakePhoto + "screen");

            var screen = LastScreen(output);
            // One photo fills list slot 0 and the camera icon is gone from the same screen.
            Assert.Contains("[0]  #thumbnail_image_view", screen);
            // One photo is the most the wizard takes: the camera and gallery buttons go.
            Assert.DoesNotContain("TakePictureIconView", screen);
        }

        [Fact]
        public async Task PhotoPickedFromTheGalleryIsListed()
        {
            // The gallery button hands out a PICK intent for images; the photo then fills list
            // slot 0 just as the camera does.
            var output = await OnAddressStep("g47@test.example", "tap PickPictureFromGalleryIconView\nwait\nscreen");

            Assert.Contains("{android.intent.action.PICK content://media/external/images/media image/*}", output);
            Assert.Contains("[0]  #thumbnail_image_view", LastScreen(output));
        }

        [Fact]
        public async Task FullScreenPhotoIsRotatedAndRemoved()
        {
            // The first screen is the full-screen view of photo 0; Rotate then Remove are chosen
            // from its menu before the second screen.
            var output = await OnAddressStep("g48@test.example", TakePhoto + "tap MultimediaListView 0\nwait\nscreen\nmenu Rotate\nwait\nmenu Remove\nwait\nscreen");

            var screens = output.Split("> screen");
            Assert.Contains("== FullScreenMultimediaActivity", screens[1]);
            // Before annotation, the full-screen menu has three items with Rotate first; compare
            // the two-item menu in the annotation test.
            Assert.Contains("menu: rotateImageStoreButton \"Rotate\", annotateMultimediumMenuItem \"Annotate\", removeMultimediumMenuItem \"Remove\"", screens[1]);
            Assert.DoesNotContain("[toast]", screens[1]);
            // After Remove, the wizard's address step is back with no thumbnail and the camera
            // icon offered again.
            Assert.Contains("== BuildingOrSiteCreateActivity", screens[2]);
            Assert.DoesNotContain("#thumbnail_image_view", screens[2]);
            Assert.Contains("TakePictureIconView", screens[2]);
        }

        [Fact]
        public async Task AnnotatedPhotoCanNoLongerBeRotated()
        {
            // Annotate opens the drawing screen; one stroke is drawn on canvas 0 and saved,
            // returning to the full-screen view that is screened.
            var output = await OnAddressStep("g49@test.example", TakePhoto + "tap MultimediaListView 0\nwait\nmenu Annotate\nwait\ndraw DrawingCanvasView#0\ntap Save\nwait\nscreen");

            Assert.Contains("[activity] AnnotateMultimediumActivity", output);
            var screen = LastScreen(output);
            Assert.Contains("== FullScreenMultimediaActivity", screen);
            // The menu now holds only Annotate and Remove, so Rotate is no longer offered once the
            // photo is annotated.
            Assert.Contains("menu: annotateMultimediumMenuItem \"Annotate\", removeMultimediumMenuItem \"Remove\"", screen);
        }
    }
}
