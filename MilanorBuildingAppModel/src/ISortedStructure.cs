/*
 * A labelled structure with an optional id and a position index.
 */
namespace Milanor.Building.App.Model
{
    public interface ISortedStructure
    {
        int? Id { get; set; }
        int Index { get; set; }
        string Label { get; set; }
    }
}
