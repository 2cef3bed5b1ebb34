/*
 * Shows a no-reserved-ids alert from any context by launching a translucent activity, without
 * animations, whose only content is the dialog. Show adds NewTask when the context is not an
 * activity, which Android requires for starting from such a context. Confirming closes the alert
 * and reopens the main tab activity on the home tab with a forced sync, clearing the activities
 * above it. Cancelling just closes the alert.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Milanor.Building.Common.Translations;
using Milanor.Building.App.Droid.Extensions;
using AndroidX.AppCompat.App;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace Milanor.Building.App.Droid.Components.Common
{
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation, Theme = "@style/TranslucentActivity", ExcludeFromRecents = true)]
    public class ReservedIdAlert : Activity, IDialogInterfaceOnCancelListener
    {
        public static void Show(Context context)
        {
            var intent = new Intent(context, typeof(ReservedIdAlert));

            intent.SetFlags(ActivityFlags.NoAnimation);

            if (!(context is Activity))
                intent.AddFlags(ActivityFlags.NewTask);

            // When the caller is an activity, the opening transition is suppressed as well.
            context.StartActivity(intent);

            (context as Activity)?.OverridePendingTransition(0, 0);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            new AlertDialog.Builder(this)
                .SetTitle(Localization.Attention)
                .SetMessage(Localization.NoReservedIdsAvailableMessage)
                .SetPositiveButton(Localization.OK, (sender, args) => GoToSyncScreen())
                .SetOnCancelListener(this)
                .Show();
        }

        private void GoToSyncScreen()
        {
            // The host activity is finished and its exit animation suppressed before the main
            // screen starts.
            Finish();

            OverridePendingTransition(0, 0);

            var newActivityIntent = MainTabActivity.New(this, MainTabActivity.MainTabTypes.Home, MainTabActivity.SyncType.StartForced);

            // SetFlags replaces any flags New set; ClearTop brings an existing main tab activity
            // forward and removes the activities above it.
            newActivityIntent.SetFlags(ActivityFlags.ClearTop);

            StartActivity(newActivityIntent);
        }

        public void OnCancel(IDialogInterface dialog)
        {
            // Cancelling, for example with Back, closes the host without navigating anywhere.
            Finish();

            OverridePendingTransition(0, 0);
        }
    }
}
