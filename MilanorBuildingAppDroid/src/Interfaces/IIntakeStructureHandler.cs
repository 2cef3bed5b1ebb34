/*
 * Declares one callback carrying the integer id of an updated structure.
 */
namespace Milanor.Building.App.Droid.Interfaces
{
    public interface IIntakeStructureHandler
    {
        void OnStructureUpdated(int structureId);
    }
}
