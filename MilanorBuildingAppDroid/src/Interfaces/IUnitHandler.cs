/*
 * Declares the callback a unit row uses to open the unit's detail.
 */
using Milanor.Building.App.ViewModel.Models.API;

namespace Milanor.Building.App.Droid.Interfaces {
    public interface IUnitHandler {
        void OpenUnitDetail(IUnit unit);
    }

}
