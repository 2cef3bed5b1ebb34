/*
 * Declares element item callbacks. OnSelectActionType returns the chosen model Action
 * asynchronously, and the Action alias picks the maintenance table type over System.Action.
 */
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.App.ViewModel;
using Java.Lang;
using System.Threading.Tasks;
using Milanor.Common.Enums;
using Action = Milanor.Building.App.Model.Table.Maintenance.Action;

namespace Milanor.Building.App.Droid.Interfaces
{
    public interface IElementItemHandler
    {
        Task<Action> OnSelectActionType(InspectionElementsDetailViewModel.InspectionElement element, ActionType actionType);
        
        void OnNewElementSelected(int elementStructureId);
    }
}
