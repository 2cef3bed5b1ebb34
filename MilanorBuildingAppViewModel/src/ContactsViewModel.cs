/*
 * Loads the contacts of a building or of a single unit and filters them by a search text. Init
 * must run first: it records the building id used by the edit-permission check and fills Contacts.
 * GetFilteredContacts filters Contacts by name or email.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.ViewModel
{
    public class ContactsViewModel : BaseViewModel
    {
        private readonly IContactService _contactService;
        private readonly IStructureContactService _structureContactService;
        private int _buildingId;

        public ContactsViewModel(IErrorService errorService, IReadOnlyUserStoreService userStoreService, IContactService contactService, IStructureContactService structureContactService) : base(errorService, userStoreService)
        {
            _contactService = contactService;
            _structureContactService = structureContactService;
        }

        public IEnumerable<ContactWithMultimedium> Contacts { get; private set; }
        /// <summary>
        /// Permission is checked for the building id stored by the last Init call.
        /// </summary>
        public bool CanEditContacts => CurrentLogin.CheckPermission(Permission.Update_users, _buildingId);

        public void Init(int rootStructureId, int? unitId = null)
        {
            // Stored before the load, so CanEditContacts uses this building even if fetching the
            // contacts fails.
            _buildingId = rootStructureId;
            try
            {
                // With a unitId, only that unit's contacts are loaded; otherwise the whole
                // building's contacts are loaded.
                if (unitId == null)
                {
                    Contacts = _contactService.GetContactsWithMultimediumByBuilding(rootStructureId);
                }
                else
                {
                    Contacts = _contactService.GetContactsWithMultimediumBySubunit(unitId.Value);
                }
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Error getting contact list for buildingId: {rootStructureId}");
            }
        }

        public IEnumerable<ContactWithMultimedium> GetFilteredContacts(string query)
        {
            // The query is lowercased and compared with lowercased name and email, so "ANN"
            // matches a contact named "Anna".
            query = query.ToLower();

            // The Where is deferred, so the filter runs over Contacts as they are when the result
            // is enumerated.
            return Contacts.Where(
                c => !string.IsNullOrWhiteSpace(c.FullName()) && c.FullName().ToLower().Contains(query)
                        || !string.IsNullOrWhiteSpace(c.Email) && c.Email.ToLower().Contains(query));
        }
    }
}
