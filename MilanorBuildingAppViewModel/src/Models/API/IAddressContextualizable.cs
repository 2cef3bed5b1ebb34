/*
 * Lets internal models receive a list of addresses as context.
 */
using System.Collections.Generic;
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.ViewModel.Models.API
{
    internal interface IAddressContextualizable
    {
        void SetAddressContext(List<Address> context);
    }
}
