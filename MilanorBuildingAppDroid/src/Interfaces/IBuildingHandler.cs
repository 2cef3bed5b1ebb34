/*
 * Declares select and long-select callbacks, each carrying a building structure id.
 */
namespace Milanor.Building.App.Droid.Interfaces
{
    public interface IBuildingHandler
    {
        void OnBuildingSelected(int buildingStructureId);

        void OnBuildingLongSelected(int buildingStructureId);
    }
}
