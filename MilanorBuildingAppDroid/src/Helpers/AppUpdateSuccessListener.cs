/*
 * Handles a successful Play Core query for app update info. When an immediate update is available,
 * or one is already in progress, it shows a dialog. The dialog either starts the immediate update
 * flow or closes the app. The manager, the activity and the request code are fixed at construction
 * and are used only inside the dialog's button handlers.
 */
using Android.App;
using Android.Content;
using Milanor.Building.Common.Translations;
using Java.Lang;
using Xamarin.Google.Android.Play.Core.AppUpdate;
using Xamarin.Google.Android.Play.Core.Tasks;

namespace Milanor.Building.App.Droid.Helpers
{
    public class AppUpdateSuccessListener : Java.Lang.Object,IOnSuccessListener
    {

        private readonly IAppUpdateManager _appUpdateManager;
        private readonly Activity _mainActivity;
        /// <summary>
        /// Request code passed to StartUpdateFlowForResult; the flow's outcome comes back to the
        /// activity's OnActivityResult under this code.
        /// </summary>
        private readonly int _update_request;

        public AppUpdateSuccessListener(IAppUpdateManager appUpdateManager, Activity mainActivity, int update_request)
        {
            _appUpdateManager = appUpdateManager;
            _mainActivity = mainActivity;
            _update_request = update_request;
        }

        public void OnSuccess(Java.Lang.Object? p0)
        {
            // A null result, or one that is not an AppUpdateInfo, is ignored and no dialog
            // appears.
            if (p0 is AppUpdateInfo info)
            {
                var updateAvailable = info.UpdateAvailability();
                // Both availability states lead to the same prompt. The prompt appears only if the
                // immediate update type is allowed for this update.
                if ((updateAvailable.Equals(UpdateAvailability.UpdateAvailable) ||
                        updateAvailable.Equals(UpdateAvailability.DeveloperTriggeredUpdateInProgress)) &&
                    info.IsUpdateTypeAllowed(AppUpdateType.Immediate))
                {
                    var alert = new AlertDialog.Builder(_mainActivity)
                        .SetTitle(Localization.UpdateAlertTitle)
                        .SetMessage(Localization.UpdateAlertMessageAndroid)
                        .SetPositiveButton(Localization.Proceed, (senderAlert, args) =>
                        {
                            _appUpdateManager.StartUpdateFlowForResult(info, (int)AppUpdateType.Immediate,
                                _mainActivity, _update_request);
                        })
                        .SetNegativeButton(Localization.Cancel, (senderAlert, args) =>
                        {
                            // Declining finishes the activity and removes its task, so the app
                            // cannot be used without accepting the update.
                            _mainActivity.FinishAndRemoveTask();
                        })
                        .Create();
                    alert.Show();
                }

            }
        }
    }
}
