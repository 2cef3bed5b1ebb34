/*
 * Declares reading an address by id, adding one asynchronously and updating one synchronously.
 */
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.DAL
{
    public interface IAddressService
    {
        Address Get(int addressId);
        System.Threading.Tasks.Task Add(Address address);
        void Update(Address address);
    }
}
