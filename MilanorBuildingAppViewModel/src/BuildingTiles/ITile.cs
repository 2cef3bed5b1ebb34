/*
 * Defines the kinds of tile a building screen can offer and the read-only shape of each tile: its
 * title, its enabled state, its indicator flag and its kind.
 */
using System;

namespace Milanor.Building.App.ViewModel.BuildingTiles
{
    public enum TileType
    {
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
        Upgrade,
        UnitList,
        /// <summary>
        /// The last six members reuse earlier values instead of adding new ones, so DirectIssues
        /// equals AddDirectIssue and a switch cannot list both names as separate cases.
        /// </summary>
        DirectIssues = AddDirectIssue,
        GoBack = BuildingList,
        HideClosedUnits = HideDisabledTiles,
        Logbook = ViewLogbook,
        ShowClosedUnits = ShowDisabledTiles,
        ToDoIssues = Issues,
    }

    /// <summary>
    /// One tile on a building screen; Type identifies the action it starts.
    /// </summary>
    public interface ITile
    {
        string Title { get; }

        bool Enabled { get; }

        bool HasIndicator { get; }

        TileType Type { get; }
    }
}
