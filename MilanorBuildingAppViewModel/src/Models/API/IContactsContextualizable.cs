/*
 * Lets internal models receive a list of contacts as context.
 */
using System.Collections.Generic;
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.ViewModel.Models.API
{
    internal interface IContactsContextualizable
    {
        void SetContactsContext(List<Contact> context);
    }
}
