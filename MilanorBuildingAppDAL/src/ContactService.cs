/*
 * Reads and writes contacts in the local database, attaching their addresses through the address
 * service and their pictures and documents through the multimedium service. Add and Update both
 * store the address first, so the contact row is saved with a current AddressId. The
 * building-level listing comes from one raw SQL query whose rows are merged per contact, and the
 * per-unit listing reuses it and filters by the unit's own links. Inspection executors are picked
 * by asking the permissions service about each contact's login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Permission = Milanor.Building.Common.Enums.Permission;

namespace Milanor.Building.App.DAL
{
    internal class ContactService : BaseService, IContactService
    {
        private readonly IAddressService _addressService;
        private readonly IMultimediumService _multimediumService;
        private readonly IPermissionsService _permissionsService;

        /// <summary>
        /// Binds ?1 to a root structure id and yields one row per combination of a non-deleted link
        /// of the contact to a structure under that building or site, one of its non-deleted
        /// pictures and one of its functions anywhere under the same root. DISTINCT drops exact
        /// duplicates, but a contact with two pictures and three functions can still give six rows,
        /// which the caller groups by contact id.
        /// </summary>
        private const string ContactsByBuildingWithMultimediumQuery = @"
            SELECT DISTINCT Contact.*,
            ContactMultimediumAlias.MultimediumId as MultimediumId,
            FunctionsAlias.Type as FunctionType,
            FunctionsAlias.Function as Function
            FROM StructureContact
                JOIN Structure ON Structure.Id = StructureContact.StructureId
                JOIN Contact ON Contact.Id = StructureContact.ContactId
                LEFT JOIN (SELECT MultimediumId, ContactId FROM ContactMultimedium WHERE IsDeleted = 0) ContactMultimediumAlias ON ContactMultimediumAlias.ContactId = StructureContact.ContactId
                LEFT JOIN 
                    (SELECT StructureContact.Function, StructureContact.Type, StructureContact.ContactId, Str.BuildingStructureId, Str.SiteStructureId FROM StructureContact 
                        LEFT JOIN Structure as Str ON Str.Id = StructureContact.StructureId WHERE StructureContact.IsDeleted = 0 AND (Str.BuildingStructureId = ?1 OR Str.SiteStructureId = ?1)) 
                        FunctionsAlias ON FunctionsAlias.ContactId  = StructureContact.ContactId
            WHERE Contact.IsDeleted = 0
                AND StructureContact.IsDeleted = 0
                AND (
                    Structure.BuildingStructureId = ?1
                    OR Structure.SiteStructureId = ?1
                )";

        public ContactService(IBuildingDatabase database, IErrorService errorService,
            IAddressService addressService, IMultimediumService multimediumService, IPermissionsService permissionsService) : base(database, errorService)
        {
            _addressService = addressService;
            _multimediumService = multimediumService;
            _permissionsService = permissionsService;
        }

        public Contact Get(int contactId)
        {
            var contact = Database.Get<Contact>(contactId);
            // Loads the address only when the contact points at one, and leaves Address unset
            // otherwise.
            if (contact.AddressId.HasValue) contact.Address = _addressService.Get(contact.AddressId.Value);
            return contact;
        }

        public Contact GetByLoginId(int loginId)
        {
            // A login without a contact gives null.
            var contact = Database.Table<Contact>().FirstOrDefault(c => c.LoginId == loginId);
            // The == true comparison covers both a missing contact and one without an address.
            if (contact?.AddressId.HasValue == true) contact.Address = _addressService.Get(contact.AddressId.Value);
            return contact;
        }


        public async Task Add(Contact contact)
        {
            // Only a contact without an id may be inserted.
            if (contact.Id.HasValue) throw new MilanorBuildingException("Cannot insert when id is not null");
            // The address is saved first so that a newly created address id is copied into
            // AddressId before the contact row is written.
            await AddOrUpdateAddress(contact).ConfigureAwait(false);
            await Database.InsertAsync<Contact>(contact);
        }

        public async Task Update(Contact contact)
        {
            // Mirrors Add: only a contact with an id can be updated, and its address is saved or
            // created before the row.
            if (contact.Id == null) throw new MilanorBuildingException("Cannot update when id is null");
            await AddOrUpdateAddress(contact).ConfigureAwait(false);
            await Task.Run(() => Database.Update<Contact>(contact));
        }

        public void Delete(int contactId) => Database.Delete<Contact>(contactId);


        public List<Contact> GetAvailableInspectionExecutors(int? rootStructureId = null)
        {
            try
            {
                // Only contacts linked to a login are candidates, because the permission check is
                // made per login id.
                var contacts = Database.Table<Contact>().Where(c => c.LoginId != null).ToList();
                var returnVal = new List<Contact>();
                foreach (var contact in contacts)
                {
                    // One permission check per candidate, scoped by rootStructureId when given; a
                    // contact that passes gets its address loaded before it is returned.
                    if (_permissionsService.CheckPermission(PermissionBusinessRules.GetExecuteInspectionPermissions(), contact.LoginId.Value,
                        rootStructureId))
                    {
                        if (contact.AddressId != null)
                        {
                            contact.Address = _addressService.Get(contact.AddressId.Value);
                        }
                        returnVal.Add(contact);
                    }
                }

                return returnVal;
            }
            catch (Exception e)
            {
                throw HandleException(e, "Failed loading list of LoginContacts");
            }
        }

        public ContactSummary GetContactSummary(int contactId)
        {
            try
            {
                // An unknown id leaves contact null, so reading its fields below throws and ends
                // in the catch.
                var contact = Database.Table<Contact>().SingleOrDefault(e => e.Id == contactId);
                var contactDocuments =
                    Database.Table<ContactDocument>().Where(e => e.ContactId == contactId && e.IsDeleted == false)
                        .ToList();
                var contactDocumentSummaries = new List<ContactSummary.ContactDocumentSummary>();
                foreach (var contactDocument in contactDocuments)
                {
                    // Each document's multimedium is read with its own query, and a missing row
                    // leaves Multimedium null in the summary.
                    var multimedium = Database.Table<Multimedium>()
                        .SingleOrDefault(e => e.Id == contactDocument.MultimediumId);
                    contactDocumentSummaries.Add(new ContactSummary.ContactDocumentSummary
                    {
                        MultimediumId = contactDocument.MultimediumId,
                        ClientCreatedOn = contactDocument.ClientCreatedOn,
                        ClientModifiedOn = contactDocument.ClientModifiedOn,
                        ContactId = contactDocument.ContactId,
                        CreatedBy = contactDocument.CreatedBy,
                        Description = contactDocument.Description,
                        Filename = contactDocument.Filename,
                        Id = contactDocument.Id,
                        Index = contactDocument.Index,
                        IsDeleted = contactDocument.IsDeleted,
                        Label = contactDocument.Label,
                        ModifiedBy = contactDocument.ModifiedBy,
                        Version = contactDocument.Version,
                        Multimedium = multimedium
                    });
                }

                var returnVal = new ContactSummary
                {
                    AccountNumber = contact.AccountNumber,
                    AddressId = contact.AddressId,
                    BIC = contact.BIC,
                    ClientCreatedOn = contact.ClientCreatedOn,
                    CreatedBy = contact.CreatedBy,
                    ClientModifiedOn = contact.ClientModifiedOn,
                    Email = contact.Email,
                    Fax = contact.Fax,
                    FirstName = contact.FirstName,
                    LastName = contact.LastName,
                    Gender = contact.Gender,
                    IBAN = contact.IBAN,
                    Id = contact.Id,
                    IsDeleted = contact.IsDeleted,
                    Language = contact.Language,
                    LoginId = contact.LoginId,
                    Mobile = contact.Mobile,
                    ModifiedBy = contact.ModifiedBy,
                    Remarks = contact.Remarks,
                    Telephone = contact.Telephone,
                    Version = contact.Version,
                    Favorite = contact.Favorite,
                    ContactDocuments = contactDocumentSummaries
                };

                if (contact.AddressId.HasValue)
                {
                    // Unlike Get, the address is read straight from the table rather than through
                    // the address service.
                    returnVal.Address = Database.Table<Address>()
                        .FirstOrDefault(e => e.Id == contact.AddressId.Value);
                }

                return returnVal;
            }
            catch (Exception e)
            {
                throw HandleException(e, "Failed loading list of LoginContacts");
            }
        }

        public List<Contact> GetAllContacts()
        {
            return Database.Table<Contact>().Where(e => e.IsDeleted == false).ToList();
        }

        public IEnumerable<ContactWithMultimedium> GetContactsWithMultimediumByBuilding(int rootStructureId)
        {
            try
            {
                var contactsWithMultimedium = new List<ContactWithMultimedium>();
                var contactsWithMultimediumResults = Database.Query<ContactWithMultimediumResult>(
                    ContactsByBuildingWithMultimediumQuery, rootStructureId);

                //group by contact id, because contact can have multiple multimedium
                var groupedContactResults = contactsWithMultimediumResults.GroupBy(e => e.Id);
                foreach (var resultGroup in groupedContactResults)
                {
                    // Contact fields and MultimediumId come from the first row of the group, so a
                    // contact with several pictures shows only one of them.
                    var contactResult = resultGroup.First();
                    // Functions joins every row of the group that has a function: type Other uses
                    // its free text, any other type its translated name, and a contact with no
                    // function gets an empty string. For example, rows Owner and Other with text
                    // "Caretaker" give the Owner translation followed by ", Caretaker".
                    contactResult.Functions = string.Join(", ",
                        resultGroup.Where(e => e.FunctionType != null).Select(e =>
                            e.FunctionType != StructureContactType.Other ? EnumTranslations.GetTranslation(e.FunctionType.Value) : e.Function));
                    // The picture path is resolved only when the contact has a picture; the false
                    // flag is passed on to the multimedium service unchanged.
                    contactResult.MultimediumPath = contactResult.MultimediumId.HasValue
                        ? _multimediumService.GetFilePath(contactResult.MultimediumId.Value, MultimediumType.Image, false)
                        : null;
                    contactsWithMultimedium.Add(contactResult);
                }

                return contactsWithMultimedium;
            }
            catch (Exception e)
            {
                throw HandleException(e,
                    $"Error during getting ContactsWithMultimedium with buildingId: {rootStructureId}");
            }
        }

        /// <summary>
        /// The contacts of the unit's building that hold a function on the unit itself.
        /// </summary>
        public IEnumerable<ContactWithMultimedium> GetContactsWithMultimediumBySubunit(int unitStructureId)
        {
            var unit = Database.Get<Structure>(unitStructureId);
            // Ids of contacts with a non-deleted link directly on the unit; links on other
            // structures of the building do not count.
            var contactIds = Database.Table<StructureContact>()
                .Where(e => e.StructureId == unitStructureId && e.IsDeleted == false).Select(e => e.ContactId).ToList();
            // The unit's root is its building, else its site, else the unit itself. For example,
            // unit 42 under building 7 lists the contacts of building 7 that are also linked to
            // unit 42.
            return GetContactsWithMultimediumByBuilding(unit.BuildingStructureId ?? unit.SiteStructureId ?? unitStructureId)
                .Where(e => contactIds.Contains(e.Id.Value)).ToList();
        }

        public void MarkContactAsFavorite(int contactId, bool isFavorite)
        {
            // Loads the row, sets the flag and writes the whole row back, with no address
            // handling.
            var contact = Database.Get<Contact>(contactId);
            contact.Favorite = isFavorite;
            Database.Update<Contact>(contact);
        }
        
        private async Task AddOrUpdateAddress(Contact contact)
        {
            // A contact without an address gets an empty Address, so every contact saved through
            // Add or Update ends up with an address row.
            if (contact.Address == null) contact.Address = new Address();

            // An address with an id is updated in place; one without an id is added and its id
            // then copied to the contact.
            if (contact.Address.Id != null)
            {
                await Task.Run(() => _addressService.Update(contact.Address));
            }
            else
            {
                await _addressService.Add(contact.Address);
                // Relies on the address service's Add having set Address.Id, which is the value
                // Add and Update then store on the contact.
                contact.AddressId = contact.Address.Id;
            }
        }
    }

    /// <summary>
    /// Row shape of the building query: the contact and picture columns plus the function columns,
    /// which GetContactsWithMultimediumByBuilding folds into Functions.
    /// </summary>
    public class ContactWithMultimediumResult : ContactWithMultimedium
    {
        public StructureContactType? FunctionType { get; set; }
        public string Function { get; set; }
    }
}
