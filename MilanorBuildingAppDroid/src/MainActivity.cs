/*
 * Runs as the launcher splash screen. It resolves and initializes the main view model, chooses the
 * first screen from the login and activation state, starts it, and then closes itself.
 */
using Android.App;
using Android.OS;
using Milanor.Building.App.Droid.Components;
using Milanor.Building.App.Droid.Components.Authentication;
using Milanor.Building.App.ViewModel;
#pragma warning disable CS0618

namespace Milanor.Building.App.Droid
{
    [Activity(Theme = "@style/AppTheme.Splash", MainLauncher = true, NoHistory = true)]
    public class MainActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var mainVM = IocConfig.Resolve<MainViewModel>();
            mainVM.Init();

            // Inactive logged-in users go to AuthActivity with the third argument true. Activated
            // users go straight to Home without starting a sync. Other logged-in users get
            // AuthActivity with the second argument true.
            if (mainVM.HasLogin())
            {
                if (!mainVM.IsActive())
                {
                    StartActivity(AuthActivity.New(this, false, true));
                }
                else if (mainVM.IsActivated())
                {
                    StartActivity(MainTabActivity.New(this, MainTabActivity.MainTabTypes.Home, MainTabActivity.SyncType.DontStart));
                }
                else
                {
                    StartActivity(AuthActivity.New(this, true, false));
                }
            }
            else
            {
                // Without a login, the third argument tells AuthActivity whether the user has ever
                // logged in before.
                StartActivity(AuthActivity.New(this, false, mainVM.LoggedInOnce()));
            }

            // Closes the splash at once so that back navigation never returns to it.
            Finish();
        }
    }
}
