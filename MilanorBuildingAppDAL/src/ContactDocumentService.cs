/*
 * Lists a contact's documents that are not marked deleted and fills each one with its multimedium
 * record and server URL, looked up through the injected multimedium service. Failures are recorded
 * and rethrown through the base service's HandleException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Rules.Business;
using Milanor.Common.Enums;

namespace Milanor.Building.App.DAL
{
    internal class ContactDocumentService : BaseService, IContactDocumentService
    {
        private readonly IMultimediumService _multimediumService;

        public ContactDocumentService(IBuildingDatabase database, IErrorService errorService,
            IMultimediumService multimediumService) : base(database, errorService)
        {
            _multimediumService = multimediumService;
        }


        public IEnumerable<ContactDocument> GetContactDocuments(int contactId)
        {
            try
            {
                // The Select is deferred, so the multimedium lookups run, and run again, each time
                // the caller enumerates the result, after this try block has returned.
                var returnVal = Database.Table<ContactDocument>()
                    .Where(e => e.ContactId == contactId && e.IsDeleted == false).Select(c =>
                    {
                        c.Multimedium = _multimediumService.Get(c.MultimediumId, false);
                        c.MultimediumUrl = GetContactDocumentUrl(c.Multimedium);
                        return c;
                    });
                return returnVal;
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Error during getting contact documents for contactId {contactId}");
            }
        }

        public string GetContactDocumentUrl(IMultimedium multimedium)
        {
            try
            {
                return _multimediumService.GetUrlOnServer(multimedium);
            }
            catch (Exception e)
            {
                // The null-conditional keeps the message buildable when no multimedium is given.
                throw HandleException(e, $"Failed retrieving multimedium with id {multimedium?.Id}");
            }
        }
    }
}
