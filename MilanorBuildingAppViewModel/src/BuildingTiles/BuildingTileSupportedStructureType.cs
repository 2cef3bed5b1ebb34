namespace Milanor.Building.App.ViewModel.BuildingTiles
{
    /// <summary>
    /// Tells on which kind of root structure a tile may be shown.
    /// </summary>
    public enum BuildingTileSupportedStructureType
    {
        /// <summary>
        /// This tile will only appear on Building, not On Site
        /// </summary>
        BuildingOnly,

        /// <summary>
        /// This tile will only appear on Site, not on Building
        /// </summary>
        SiteOnly,

        /// <summary>
        /// This tile will appear both on Building and on Site
        /// </summary>
        BuildingOrSite
    }
}
