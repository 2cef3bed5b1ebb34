/*
 * Exposes the current login through a getter only.
 */
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.DAL
{
    public interface IReadOnlyUserStoreService
    {
        IAppLogin CurrentLogin { get; }
    }
}
