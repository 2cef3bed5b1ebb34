/*
 * Records one sending of an inspection document to a contact, with the send time. It also keeps
 * the exact address used, stored separately from the contact's email field.
 */
using Milanor.Building.Common.Model;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table
{
    public class InspectionDocumentEmail : AClientServerEntity, IInspectionDocumentEmail
    {
        [ForeignKey(typeof(InspectionDocument))]
        public int InspectionDocumentId { get; set; }

        [ForeignKey(typeof(Contact))]
        public int ContactId { get; set; }

        public DateTime? EmailSentOn { get; set; }

        public string SentToEmailAddress { get; set; }
    }
}
