/*
 * Runs the data layer and the view models on a TestDevice that each test class instance starts
 * offline in its own temporary folder, with a stored Login row (Id 7) loaded through ILoginService
 * before any test body runs. xUnit builds a new instance for every test, so each test gets a fresh
 * folder and database, and Dispose removes them. Rows that get their ids on the device need a
 * ReservedIdRange for their table first; ReserveIds adds one, and NewBuilding reserves address and
 * structure ids before creating a building through IBuildingService.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.DAL.Template;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Service;
using Milanor.Common.Enums;
using Xunit;
using Template = Milanor.Building.App.Model.Table.Template;

namespace MilanorBuilding.Tests
{
    /// <summary>
    /// Rules of the data layer (001) and the view models (004) on an offline device whose login
    /// was stored by an earlier session, as the app finds it on a start without network.
    /// </summary>
    public class DataRulesTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("data-rules").FullName;
        private readonly TestDevice _device;
        private readonly IBuildingDatabase _database;

        public DataRulesTests()
        {
            // Started offline, so the ids in these tests come only from the ranges the tests
            // reserve.
            _device = new TestDevice(_folder, 0, online: false);
            _database = _device.Resolve<IBuildingDatabase>();
            // LoadLogin needs this row to be stored first; the photo test's LoginRole also refers
            // to LoginId 7.
            _database.Insert(new Login { Id = 7, Username = "ann@test.example", PasswordHash = "hash", Language = LanguageType.English, Country = CountryType.BE });
            _device.Resolve<ILoginService>().LoadLogin();
        }

        /// <summary>
        /// The recursive delete also removes the device's database files kept under the folder.
        /// </summary>
        public void Dispose() => Directory.Delete(_folder, true);

        /// <summary>
        /// The table name is the class name through nameof, so a range applies only to inserts of
        /// that class.
        /// </summary>
        private void ReserveIds(string tableName, int startId, int endId) =>
            _database.Insert(new ReservedIdRange { TableName = tableName, StartId = startId, EndId = endId });

        /// <summary>A building made through the data layer, with ids reserved for its address and structures.</summary>
        private Task<BuildingSummary> NewBuilding()
        {
            // Create makes more than one structure below the building. Tests read at least two
            // children by ParentStructureId, and 3000..3010 gives them room.
            ReserveIds(nameof(Address), 2000, 2002);
            ReserveIds(nameof(Structure), 3000, 3010);
            return _device.Resolve<IBuildingService>().Create(null, new Address { Street = "Main Street", City = "Ghent" });
        }

        [Fact]
        public async Task InsertWithoutReservedIdsWhileOfflineFails()
        {
            // No Contact range is reserved here, so the offline insert has no id to take.
            await Assert.ThrowsAsync<NoReservedIdsAvailableException>(() => _database.InsertAsync(new Contact { LastName = "Plumber" }));
        }

        [Fact]
        public async Task InsertTakesTheNextReservedIdAndConsumesIt()
        {
            ReserveIds(nameof(Contact), 1000, 1002);

            var contact = new Contact { LastName = "Plumber" };
            await _database.InsertAsync(contact);

            // Worked case: the range 1000..1002 gives the contact 1000.
            Assert.Equal(1000, contact.Id);
            // Assert.Single shows that the one range row is narrowed to start at 1001, rather than
            // split or joined by a second row.
            Assert.Equal(1001, Assert.Single(_database.Table<ReservedIdRange>().ToList()).StartId);
        }

        [Fact]
        public async Task DeletedContactIsKeptForUploadButNoLongerListed()
        {
            ReserveIds(nameof(Contact), 1000, 1002);
            ReserveIds(nameof(Address), 2000, 2002);
            var contacts = _device.Resolve<IContactService>();
            var contact = new Contact { LastName = "Plumber" };
            await contacts.Add(contact);

            // Deletion keeps the row; the two flags mark it as deleted and as still to be
            // uploaded.
            contacts.Delete(contact.Id.Value);

            // Read with the second argument true, the deleted row is still returned, while the
            // service's list and Get below no longer see it.
            var row = _database.Get<Contact>(contact.Id.Value, true);
            Assert.True(row.IsDeleted && row.IsModified);
            Assert.Empty(contacts.GetAllContacts());
            Assert.ThrowsAny<Exception>(() => contacts.Get(contact.Id.Value));
        }

        [Fact]
        public async Task ContactOfABuildingIsListedWithItsFunction()
        {
            ReserveIds(nameof(Contact), 1000, 1002);
            ReserveIds(nameof(StructureContact), 4000, 4002);
            var created = await NewBuilding();
            var contact = new Contact { LastName = "Plumber" };
            await _device.Resolve<IContactService>().Add(contact);

            // The link ties the contact to the building's root structure; its Function text comes
            // back as the contact's Functions.
            await _device.Resolve<IStructureContactService>().Add(new StructureContact { ContactId = contact.Id.Value, StructureId = created.StructureId, Type = StructureContactType.Other, Function = "Caretaker" });

            Assert.Equal("Caretaker", Assert.Single(_device.Resolve<IContactService>().GetContactsWithMultimediumByBuilding(created.StructureId)).Functions);
        }

        [Fact]
        public async Task UpdatedIssueKeepsItsElementBesideItsLocation()
        {
            ReserveIds(nameof(Issue), 5000, 5002);
            ReserveIds(nameof(IssueLog), 6000, 6004);
            var created = await NewBuilding();
            // The issue needs two distinct parts, one as its location and one as its element, so
            // Create must have made at least two children.
            var parts = _database.Table<Structure>().Where(s => s.ParentStructureId == created.StructureId).ToList();
            var issues = _device.Resolve<IIssueService>();
            var issue = new Issue { StructureId = parts[0].Id, ElementStructureId = parts[1].Id, Description = "Crack in the wall" };
            await issues.Add(issue);

            // A Get followed by an Update is the round trip that must not lose ElementStructureId.
            await issues.Update(issues.Get(issue.Id.Value));

            Assert.Equal(parts[1].Id, issues.Get(issue.Id.Value).ElementStructureId);
        }

        [Fact]
        public async Task IssueOfALoginWithoutAContactOpens()
        {
            ReserveIds(nameof(Issue), 5000, 5002);
            ReserveIds(nameof(IssueLog), 6000, 6004);
            var created = await NewBuilding();
            var issue = new Issue { StructureId = created.StructureId, Description = "Crack in the wall" };
            await _device.Resolve<IIssueService>().Add(issue);
            var viewModel = new EditIssueViewModel(_device.Resolve<IContactService>(), _device.Resolve<IStructureService>(), _device.Resolve<IIssueService>(), _device.Resolve<ITemplateCheckPointService>(),
                _device.Resolve<IActionService>(), _device.Resolve<IInterventionTeamService>(), _device.Resolve<IInspectionService>(), _device.Resolve<IErrorService>(), _device.Resolve<IReadOnlyUserStoreService>());

            // The stored login has no contact, so loading must leave IssueCreator null instead of
            // failing.
            await viewModel.Load(issue.Id.Value);

            Assert.Null(viewModel.IssueCreator);
        }

        [Fact]
        public async Task PhotoOfAFloorIsDownloadedForAPermissionOnItsBuilding()
        {
            var building = await NewBuilding();
            var floor = _database.Table<Structure>().First(s => s.ParentStructureId == building.StructureId);
            // These rows carry fixed ids and go in through plain Insert, so no ranges are reserved
            // for them.
            _database.Insert(new BusinessProduct { Id = 1, ProductType = BuildingProductType.PremiumSubscription });
            _database.Insert(new Role { Id = 1, Label = "Inspector" });
            _database.Insert(new RolePermission { Id = 1, RoleId = 1, Permission = Permission.InspectionsExecuteInspect });
            // The role is granted on the building's root structure, while the photo below hangs on
            // a floor under it. The permission must therefore reach the structures beneath the
            // root.
            _database.Insert(new LoginRole { Id = 1, LoginId = 7, RoleId = 1, RootStructureId = building.StructureId });
            // InsertFromServer stores the rows as coming from the server, which is what makes the
            // photo one to download.
            _database.InsertFromServer(new Multimedium { Id = 1, Type = MultimediumType.Image, FileStoreId = 1, FileStoreReference = "photo" });
            _database.InsertFromServer(new StructureMultimedium { Id = 1, StructureId = floor.Id.Value, MultimediumId = 1 });

            Assert.Equal(1, Assert.Single(_device.Resolve<IMultimediumService>().GetMultimediaToDownload()).Id);
        }

        [Fact]
        public async Task UpdateOfAClientServerRowWithoutItsStampsIsRefused()
        {
            ReserveIds(nameof(Contact), 1000, 1002);
            var contact = new Contact { LastName = "Plumber" };
            await _database.InsertAsync(contact);

            contact.LastName = "Painter";
            // The cast to IEntity chooses that Update overload, and the update throws.
            Assert.Throws<MilanorBuildingException>(() => _database.Update<Contact>((IEntity)contact));

            // After the refused update, the stored row still has the first name.
            Assert.Equal("Plumber", _database.Get<Contact>(contact.Id.Value).LastName);
        }

        [Fact]
        public async Task RegisterWithAnEmptyRequiredFieldIsNotSent()
        {
            // Every field but LastName is filled, so exactly one validation error is expected.
            var viewModel = new RegisterViewModel(_device.Resolve<IErrorService>(), _device.Resolve<IReadOnlyUserStoreService>(), _device.Resolve<ILoginService>(), _device.Resolve<ILocaleService>())
            {
                Username = "bob@test.example", Password = "secret", ConfirmPassword = "secret", Country = CountryType.BE,
                Language = LanguageType.English, FirstName = "Bob", LastName = "", BusinessName = "Bob's Inspections"
            };

            // DoRegister returns a Validation code instead of sending the registration.
            var result = await viewModel.DoRegister();

            Assert.Equal(ErrorType.Validation, result.Code);
            Assert.Equal("LastName is required", Assert.Single(viewModel.Validate(false).Errors).Message);
        }

        [Fact]
        public async Task CharacteristicMatchedByTwoLinksListsEachValueOnce()
        {
            // The templates are stored before the building exists. Both links below match the new
            // building, one by StructureType.Building and one through OnRootStructure.
            _database.Insert(new Template.CharacteristicCategory { Id = 1, Label = "Roof", Active = true });
            _database.Insert(new Template.Characteristic { Id = 1, Label = "Roof type", Active = true });
            _database.Insert(new Template.CharacteristicValue { Id = 1, TemplateCharacteristicId = 1, Label = "Flat", Active = true });
            // Index 1 puts Pitched after Flat, which has the default index.
            _database.Insert(new Template.CharacteristicValue { Id = 2, TemplateCharacteristicId = 1, Label = "Pitched", Active = true, Index = 1 });
            _database.Insert(new Template.CharacteristicLink { Id = 1, TemplateCharacteristicId = 1, TemplateCharacteristicCategoryId = 1, StructureType = StructureType.Building, Active = true });
            _database.Insert(new Template.CharacteristicLink { Id = 2, TemplateCharacteristicId = 1, TemplateCharacteristicCategoryId = 1, OnRootStructure = true, Active = true });
            var building = await NewBuilding();

            var category = Assert.Single(_device.Resolve<IStructureCharacteristicService>().GetCharacteristicsWithTemplates(building.StructureId));

            // Although two links match, the one characteristic lists each value once, in the order
            // Flat (1) and then Pitched (2).
            Assert.Equal(new int?[] { 1, 2 }, Assert.Single(category.Characteristics).TemplateValues.Select(v => v.Id));
        }

        [Fact]
        public async Task CreatedBuildingIsFoundByItsStoredType()
        {
            ReserveIds(nameof(Address), 2000, 2002);
            ReserveIds(nameof(Structure), 3000, 3010);
            var buildings = _device.Resolve<IBuildingService>();

            // The same steps as NewBuilding, written out so that the test reads the type that was
            // stored with the building.
            var created = await buildings.Create(null, new Address { Street = "Main Street", City = "Ghent" });

            Assert.Equal(StructureType.Building, buildings.Get(created.StructureId).Type);
        }
    }
}
