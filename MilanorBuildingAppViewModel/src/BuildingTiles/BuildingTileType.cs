/*
 * Lists what a building tile can trigger: launching inspections, issue actions, opening other
 * views, and showing or hiding disabled tiles.
 */
namespace Milanor.Building.App.ViewModel.BuildingTiles
{
    public enum BuildingTileType
    {
        /// <summary>
        /// Members have implicit ordinals from zero, so inserting or reordering one renumbers every
        /// later member.
        /// </summary>
        LaunchChecklistInspection,
        LaunchCheckUpInspection,
        LaunchQuickAuditInspection,
        LaunchQuickAuditLiteInspection,
        LaunchMeterInspection,

        LaunchSystemsInspection,
        LaunchJanitorInspection,
        LaunchIntakeInspection,

        AddDirectIssue,
        Issues,

        ViewLogbook,
        Contacts,
        Inspect,
        Documents,
        BuildingList,
        ShowDisabledTiles,
        HideDisabledTiles,
        Upgrade
    }
}
