/*
 * Declares listing a contact's documents and resolving the URL of a multimedium passed through its
 * interface.
 */
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Model;
using System.Collections.Generic;

namespace Milanor.Building.App.DAL
{
    public interface IContactDocumentService
    {
        IEnumerable<ContactDocument> GetContactDocuments(int contactId);

        string GetContactDocumentUrl(IMultimedium multimedium);
    }
}
