/*
 * Pairs a display Label with its Value, as GetEnumAsListItems builds them.
 */
namespace Milanor.Building.Common
{
    public class ListItem<T>
    {
        public string Label { get; set; }

        public T Value { get; set; }
    }
}
