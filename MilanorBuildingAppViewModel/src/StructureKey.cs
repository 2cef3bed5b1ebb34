/*
 * Holds an optional structure id together with its path, both set once and read-only.
 */
namespace Milanor.Building.App.ViewModel;

public class StructureKey
{
    public StructureKey(int? structureId, string structurePath)
    {
        StructureId = structureId;
        StructurePath = structurePath;
    }

    public int? StructureId { get; }
    public string StructurePath { get; }
}
