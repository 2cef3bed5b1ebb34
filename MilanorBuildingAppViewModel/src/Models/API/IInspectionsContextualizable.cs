/*
 * Lets internal models receive a list of inspections they own.
 */
using System.Collections.Generic;
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.ViewModel.Models.API
{
    internal interface IInspectionsContextualizable
    {
        void SetOwnedInspectionsContext(List<Inspection> context);
    }
}
