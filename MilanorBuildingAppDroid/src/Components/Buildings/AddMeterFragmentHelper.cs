/*
 * Lets a fragment offer a popup of every meter type, create a meter of the chosen type through the
 * add-meter view model, and then open an edit dialog for that meter. AddMeter builds the menu with
 * each enum value's integer as the item id and registers this helper as the click listener.
 * OnMenuItemClick maps the id back to a type and starts AddMeterAsync, which awaits the new meter
 * and passes its id to DisplayEditDialog. The dialog field keeps a second dialog from opening
 * while one is visible.
 */
using AndroidX.AppCompat.Widget;
using Android.Views;
using Milanor.Building.App.ViewModel.Interfaces;
using Milanor.Building.App.Droid.Components.Meters;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    /// <summary>
    /// Derives from Java.Lang.Object so that the managed instance can be handed to Android as a
    /// PopupMenu listener.
    /// </summary>
    public class AddMeterFragmentHelper : Java.Lang.Object, PopupMenu.IOnMenuItemClickListener
    {
        private readonly AndroidX.Fragment.App.Fragment _fragment;
        private readonly IMeterHandler _meterHandler;
        private readonly IAddMeterViewModel _addMeterViewModel;
        /// <summary>
        /// Last dialog shown; DisplayEditDialog checks it to suppress duplicates.
        /// </summary>
        private MeterEditDialog _meterDialog;

        public AddMeterFragmentHelper(AndroidX.Fragment.App.Fragment fragment, IMeterHandler meterHandler, IAddMeterViewModel addMeterViewModel)
        {
            _fragment = fragment;
            _meterHandler = meterHandler;
            _addMeterViewModel = addMeterViewModel;
        }

        public void AddMeter(View view)
        {
            var popupMenu = new PopupMenu(view.Context, view);

            foreach (MeterType meterType in System.Enum.GetValues(typeof(MeterType)))
            {
                // The item id is the enum's integer value, so a member with value 2 gets id 2, and
                // OnMenuItemClick casts it back.
                popupMenu.Menu.Add(0, (int)meterType, 0, EnumTranslations.GetTranslation(meterType));
            }
            
            popupMenu.SetOnMenuItemClickListener(this);

            popupMenu.Show();
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            // Ids that match no defined MeterType return false, which leaves the click to the
            // menu's default handling.
            if (System.Enum.IsDefined(typeof(MeterType), item.ItemId))
            {
                // Not awaited: the click returns true at once while the meter is created in the
                // background.
                AddMeterAsync((MeterType)item.ItemId);

                return true;
            }

            return false;
        }

        private async System.Threading.Tasks.Task AddMeterAsync(MeterType meterType)
        {
            var meter = await _addMeterViewModel.AddMeterAsync(meterType);

            // Expects the created meter to carry an id; .Value throws InvalidOperationException if
            // it is null.
            DisplayEditDialog(meter.Id.Value);
        }

        public void DisplayEditDialog(int buildingMeterId)
        {
            // While a dialog is visible, the call is dropped rather than opening a second one.
            if (_meterDialog != null && _meterDialog.IsVisible)
                return;

            // The handler is passed as a weak reference, so the dialog holds no strong reference
            // to it.
            _meterDialog = MeterEditDialog.New(buildingMeterId, null, new System.WeakReference<IMeterHandler>(_meterHandler));

            _meterDialog.Show(_fragment.FragmentManager, "dialog");
        }
    }
}
