/*
 * Lets internal models receive a list of building summaries as context.
 */
using System.Collections.Generic;
using Milanor.Building.App.Model;

namespace Milanor.Building.App.ViewModel.Models.API
{
    internal interface IBuildingContextualizable
    {
        void SetBuildingContext(List<BuildingSummary> context);
    }
}
