/*
 * Declares contact handling: reading by id or login, adding, updating, deleting, listing possible
 * inspection executors, reading a summary, listing all contacts and marking favourites.
 */
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface IContactService
    {
        Contact Get(int contactId);
        Contact GetByLoginId(int loginId);
        Task Add(Contact contact);
        Task Update(Contact contact);
        void Delete(int contactId);
        List<Contact> GetAvailableInspectionExecutors(int? rootStructureId = null);
        ContactSummary GetContactSummary(int contactId);
        List<Contact> GetAllContacts();

        /// <summary>
        /// Contacts paired with a multimedium are listed either per building, by root structure id,
        /// or per subunit, by unit structure id.
        /// </summary>
        IEnumerable<ContactWithMultimedium> GetContactsWithMultimediumByBuilding(
            int rootStructureId);
        IEnumerable<ContactWithMultimedium> GetContactsWithMultimediumBySubunit(int unitStructureId);

        void MarkContactAsFavorite(int contactId, bool isFavorite);
    }
}
