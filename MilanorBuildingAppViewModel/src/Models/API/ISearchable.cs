/*
 * Exposes the text a search matches against.
 */
namespace Milanor.Building.App.ViewModel.Models.API
{
    public interface ISearchable
    {
        string SearchString { get; }
    }
}
