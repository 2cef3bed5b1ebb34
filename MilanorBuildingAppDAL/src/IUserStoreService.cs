/*
 * Internal contract that adds SetLogin to the read-only user store contract.
 */
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.DAL
{
    interface IUserStoreService : IReadOnlyUserStoreService
    {
        void SetLogin(Login login);
    }
}
