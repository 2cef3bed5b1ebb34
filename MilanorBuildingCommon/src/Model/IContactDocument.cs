/*
 * Document attached to a contact, pointing at a multimedium with an ordering Index plus file name,
 * label and description.
 */
using System;
namespace Milanor.Building.Common.Model
{
  public interface IContactDocument : IClientServerEntity
  {
    int ContactId { get; set; }
    int MultimediumId { get; set; }
    int Index { get; set; }

    string Filename { get; set; }
    string Label { get; set; }
    string Description { get; set; }
  }
}
