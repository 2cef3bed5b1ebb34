/*
 * Declares add, edit and delete callbacks for elements, keyed by integer structure ids.
 */
namespace Milanor.Building.App.Droid.Interfaces
{
    public interface IElementHandler
    {
        void AddElement(int elementGroupStructureId, string label);

        void EditElement(int elementStructureId, string label);

        void DeleteElement(int elementStructureId);
    }
}
