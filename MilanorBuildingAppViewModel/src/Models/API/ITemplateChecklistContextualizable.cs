/*
 * Lets internal models receive a list of template checklist nodes as context.
 */
using System.Collections.Generic;
using Milanor.Building.App.Model.Table.Template;

namespace Milanor.Building.App.ViewModel.Models.API
{
    internal interface ITemplateChecklistContextualizable
    {
        void SetTemplateChecklistsContext(List<ChecklistNode> context);
    }
}
