using System.Collections.Generic;
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.Model
{
    /// <summary>
    /// A contact with its address and its documents, each document with its multimedium.
    /// </summary>
    public class ContactSummary : Contact
    {
        public List<ContactDocumentSummary> ContactDocuments { get; set; }

        public class ContactDocumentSummary : ContactDocument
        {
        }
    }
}
