/*
 * Document contract tied to a structure through StructureId.
 */
namespace Milanor.Building.Common.Model
{
  public interface IBuildingDocument : IDocument
  {
    int StructureId { get; set; }
  }
}
