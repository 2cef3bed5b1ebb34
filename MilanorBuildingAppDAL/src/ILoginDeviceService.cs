/*
 * Declares listing the login device records.
 */
using Milanor.Building.App.Model.Table;
using System.Collections.Generic;

namespace Milanor.Building.App.DAL
{
    public interface ILoginDeviceService
    {
        List<LoginDevice> List();
    }
}
