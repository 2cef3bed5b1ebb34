/*
 * Reads and writes Address rows, using whether Id has a value to decide if a row is new.
 */
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Model;
using System;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    internal class AddressService : BaseService, IAddressService
    {
        public AddressService(IBuildingDatabase database, IErrorService errorService) : base(database, errorService)
        {
        }

        public Address Get(int addressId)
        {
            return Database.Get<Address>(addressId);
        }

        public async Task Add(Address address)
        {
            // An Id that is already set means the row already exists, so inserting is refused.
            if (address.Id.HasValue) throw new MilanorBuildingException("Cannot insert when id is not null");

            await Database.InsertAsync(address);
        }

        public void Update(Address address)
        {
            // Without an Id there is no row to update.
            if (!address.Id.HasValue) throw new MilanorBuildingException("Cannot update when id is null");

            Database.Update(address);
        }
    }
}
