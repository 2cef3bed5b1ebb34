/*
 * Declares callbacks for building layers: updated or selected by id, created by name.
 */
namespace Milanor.Building.App.Droid.Components.Buildings.BuildingLayer
{
    public interface IBuildingLayerHandler
    {
        void OnBuildingLayerUpdated(int id);

        void OnBuildingLayerSelected(int id);

        void CreateBuildingLayer(string layerName);
    }
}
