/*
 * Manages StructureContact links between contacts and structures: single reads, guarded add and
 * update, deletion by id, and queries by contact or by structure. Add requires a null Id and
 * Update requires a set one, so the Id decides whether a row is new. Listing and most lookups
 * leave out rows flagged IsDeleted, while Delete removes the row itself. ListByStructure and
 * ContactHasConnections fetch contacts through the injected contact service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Model;

namespace Milanor.Building.App.DAL
{
    internal class StructureContactService : BaseService, IStructureContactService
    {
        /// <summary>
        /// With ?2 null, every non-deleted link of the contact is returned; otherwise only
        /// structures whose building or site root is ?2.
        /// </summary>
        private const string FunctionsByContactQuery = @"
            SELECT StructureContact.*
            FROM StructureContact
                JOIN Structure ON Structure.Id = StructureContact.StructureId
				WHERE StructureContact.IsDeleted = 0
                AND StructureContact.ContactId = ?1
				AND (?2 IS NULL OR Structure.BuildingStructureId = ?2 OR Structure.SiteStructureId = ?2)";

        private readonly IContactService _contactService;

        public StructureContactService(IBuildingDatabase database, IErrorService errorService, IContactService contactService) : base(database, errorService)
        {
            _contactService = contactService;
        }
        
        public StructureContact Get(int structureContactId) => Database.Get<StructureContact>(structureContactId);

        public async Task Add(StructureContact structureContact)
        {
            if (structureContact.Id != null)
                throw new MilanorBuildingException("Cannot insert when id is not null");
            await Database.InsertAsync(structureContact);
        }

        public void Update(StructureContact structureContact)
        {
            if (structureContact.Id == null)
                throw new MilanorBuildingException("Cannot update when id is null");
            Database.Update(structureContact);
        }

        /// <summary>
        /// rootStructureId defaults to null, which drops the root filter.
        /// </summary>
        public List<StructureContact> GetContactFunctions(int contactId, int? rootStructureId = null) => Database.Query<StructureContact>(FunctionsByContactQuery, contactId, rootStructureId);

        public List<FullStructureContact> ListByStructure(int structureId)
        {
            var structureContacts = new List<FullStructureContact>();
            // Each link triggers its own contact lookup.
            var relationShips = Database.Table<StructureContact>().Where(sc => sc.StructureId == structureId && sc.IsDeleted == false);
            foreach (var relationShip in relationShips)
            {
                var structuredContact = new FullStructureContact
                {
                    StructureContact = relationShip,
                    Contact = _contactService.Get(relationShip.ContactId)
                };
                structureContacts.Add(structuredContact);
            }
            return structureContacts;
        }

        public void Delete(int structureContactId)
        {
            Database.Delete<StructureContact>(structureContactId);
        }

        public bool ContactHasConnections(int contactId)
        {
            var contact = _contactService.Get(contactId);
            // A contact with a login counts as connected even with no links; the short-circuit
            // skips the table query then.
            return contact.LoginId != null || HasContactAnyFunctionsAssigned(contactId);
        }

        public bool HasContactAnyFunctionsAssigned(int contactId)
        {
            // Deleted-flag rows do not count as assigned functions.
            return Database.Table<StructureContact>().Any(sc => sc.ContactId == contactId && !sc.IsDeleted);
        }
    }
}
