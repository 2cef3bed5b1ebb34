/*
 * Base document contract: a multimedium reference, an ordering index, file metadata and a
 * non-nullable server creation time.
 */
using System;
namespace Milanor.Building.Common.Model
{
  public interface IDocument : IClientServerEntity
  {
    int MultimediumId { get; set; }
    int Index { get; set; }
    string Filename { get; set; }
    string Description { get; set; }
    string Label { get; set; }
    DateTime ServerCreatedOn { get; set; }
  }
}
