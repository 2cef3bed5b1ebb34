/*
 * Returns the LoginDevice rows that are active and not soft-deleted, read straight from the local
 * database table; any query failure is rethrown as the exception HandleException returns, with a
 * fixed message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.DAL
{
    internal class LoginDeviceService : BaseService, ILoginDeviceService
    {
        public LoginDeviceService(IBuildingDatabase database, IErrorService errorService) : base(database, errorService)
        {
        }

        public List<LoginDevice> List()
        {
            try
            {
                return Database.Table<LoginDevice>()
                    .Where(c => !c.IsDeleted && c.Active)
                    .ToList();
            }
            catch (Exception e)
            {
                throw HandleException(e, "Failed loading list of LoginDevices");
            }
        }
    }
}
