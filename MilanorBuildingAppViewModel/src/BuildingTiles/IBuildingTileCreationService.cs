/*
 * Builds the tile list for a building, optionally including disabled tiles.
 */
using System.Collections.Generic;
using Milanor.Building.App.Model;

namespace Milanor.Building.App.ViewModel.BuildingTiles
{
    public interface IBuildingTileCreationService
    {
        List<BuildingTile> Create(BuildingSummary building, bool showDisabledTiles);
    }
}
