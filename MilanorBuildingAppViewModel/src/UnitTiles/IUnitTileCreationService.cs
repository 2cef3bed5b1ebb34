/*
 * Builds the tile list for a unit, optionally including disabled tiles.
 */
using System.Collections.Generic;
using Milanor.Building.App.ViewModel.Models.API;

namespace Milanor.Building.App.ViewModel.UnitTiles
{
    public interface IUnitTileCreationService
    {
        List<UnitTile> Create(IUnit unit, bool showDisabledTiles);
    }
}
