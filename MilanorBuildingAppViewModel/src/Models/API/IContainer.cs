/*
 * Exposes a single item held by a wrapping object.
 */
namespace Milanor.Building.App.ViewModel.Models.API
{
    public interface IContainer<T>
    {
        T ContainedItem { get; }
    }
}
