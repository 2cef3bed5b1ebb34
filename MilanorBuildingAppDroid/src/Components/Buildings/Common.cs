/*
 * Gathers callback contracts for building screens. They pass integer structure ids, inspection
 * types with ids, nullable contact ids and document details, and there is an enum for the ways an
 * inspection can be opened.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Google.Android.Material.AppBar;
using AndroidX.Fragment.App;
using Milanor.Building.Common.Model;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Helpers;
using Milanor.Building.Common.Enums;
using Android.Content;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.Common.Extensions;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint;
using Xamarin.Essentials;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    public interface IBuildingEditHandler
    {
        void OnBuildingUpdated(int buildingStructureId);
    }

    /// <summary>
    /// Validate receives the target step number and answers with a bool, so the wizard can refuse
    /// to move on. The other members take either no arguments or the chosen step.
    /// </summary>
    public interface IBuildingWizardHandler
    {
        bool Validate(int goToStep);
        void Finish();

        void Cancel();

        void OnStepSelected(int step);
    }

    /// <summary>
    /// The inspection members take an InspectionType. The continue and planned ones also take an
    /// existing inspection id, while the create one takes none. Upgrade receives the title and
    /// description text to show.
    /// </summary>
    public interface IBuildingTileHandler
    {
         void CreateNewInspection(InspectionType inspectionType);

        void ContinueInspection(InspectionType inspectionType, int inspectionId);

        void StartPlannedInspection(InspectionType inspectionType, int inspectionId);

        void OpenLogbook();

        void AddDirectIssue();

        void OpenIssueList();

        void OpenContactsList();

        void OpenDocumentsList();

        void OpenBuildingList();

        void OpenUnitList();

        void ShowDisabledTiles();

        void HideDisabledTiles();

        void Upgrade(string title, string description);
    }

    /// <summary>
    /// The id is nullable, so a call may carry no contact id.
    /// </summary>
    public interface IContactHandler
    {
        void OnContactSelected(int? contactId);
    }

    public interface IDocumentHandler
    {
        void OnDocumentSelected(BuildingDocumentDetails document);
    }


    /// <summary>
    /// These members have no explicit values, so their integer values follow declaration order.
    /// </summary>
    public enum InspectionOpenOptionType
    {
        ContinueInspection,
        CreateNewInspection,
        StartPlannedInspection,
        CancelInspection,
        EditInspection
    }
}
