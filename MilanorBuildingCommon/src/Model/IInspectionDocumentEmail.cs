/*
 * Records the sending of an inspection document to a contact, with the address used and the send
 * time.
 */
using System;
namespace Milanor.Building.Common.Model
{
  public interface IInspectionDocumentEmail : IClientServerEntity
  {
    int InspectionDocumentId { get; set; }
    int ContactId { get; set; }
    DateTime? EmailSentOn { get; set; }
    string SentToEmailAddress { get; set; }
  }
}
