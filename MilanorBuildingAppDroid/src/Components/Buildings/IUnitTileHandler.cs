/*
 * Declares the callbacks a unit tile can raise: create, continue or start a planned inspection by
 * type and id, open the logbook, issue, contact and building lists, add a direct issue, show or
 * hide disabled tiles, and request an upgrade.
 */
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.Droid.Components.Buildings {
    public interface IUnitTileHandler {
        void CreateNewInspection(InspectionType inspectionType);
        void ContinueInspection(InspectionType inspectionType, int inspectionId);
        void StartPlannedInspection(InspectionType inspectionType, int inspectionId);
        void OpenLogbook();
        void AddDirectIssue();
        void OpenIssueList();
        void OpenContactsList();
        void OpenBuildingList();
        void ShowDisabledTiles();
        void HideDisabledTiles();
        void Upgrade(string title, string description);
    }
}
