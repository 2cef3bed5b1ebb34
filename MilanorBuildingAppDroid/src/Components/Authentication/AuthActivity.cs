/*
 * Hosts the authentication flow: login, registration and account-activation fragments take turns
 * in a single container. The Intent extras decide which screen comes first. Each Show method
 * resizes the logo for its screen and replaces whatever fragment is in the container. A successful
 * login ends the activity and opens the main tabbed screen. In OnCreate the activity also sets up
 * in-app update checking through the Play Core app-update classes.
 */
using System;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.Common.Translations;
using AndroidX.Fragment.App;
using Xamarin.Google.Android.Play.Core.AppUpdate.Testing;
using Xamarin.Google.Android.Play.Core.AppUpdate;

namespace Milanor.Building.App.Droid.Components.Authentication
{
    /// <summary>
    /// Handling orientation and screen-size changes here stops Android from recreating the
    /// activity, so OnCreate does not run again on rotation and the current fragment stays.
    /// AdjustResize shrinks the window when the keyboard opens.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
              WindowSoftInputMode = SoftInput.AdjustResize)]
    public class AuthActivity : AppCompatActivity, ValueAnimator.IAnimatorUpdateListener, Animator.IAnimatorListener
    {
        private FrameLayout _layout;
        private FrameLayout _frame_auth;
        private ImageView _logo;
        private TextView _textDescription;
        private bool _isRegistered;

        private const string IsRegisteredParam = "IsRegisteredParam";
        private const string WasLoggedInOnceParam = "WasLoggedOnceParam";
        private bool _wasLoggedInOnce;

        /// <summary>
        /// Builds the Intent that starts this activity. The two flags travel as boolean extras and
        /// are read back in OnCreate.
        /// </summary>
        public static Intent New(Context context, bool isRegistered, bool wasLoggedInOnce)
        {
            var intent = new Intent(context, typeof(AuthActivity));
            intent.PutExtra(IsRegisteredParam, isRegistered);
            intent.PutExtra(WasLoggedInOnceParam, wasLoggedInOnce);
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _isRegistered = Intent.GetBooleanExtra(IsRegisteredParam, false);
            // When the extras are missing, the activity assumes not registered and logged in once
            // before, because those are the defaults passed here.
            _wasLoggedInOnce = Intent.GetBooleanExtra(WasLoggedInOnceParam, true);

            SetContentView(Resource.Layout.activity_auth);
            Window.SetBackgroundDrawableResource(Resource.Drawable.background_activity);
            _frame_auth = FindViewById<FrameLayout>(Resource.Id.frame_auth);
            // The fragment container is created in code and given a generated id, because Replace
            // looks its container up by id.
            _frame_auth.AddView(_layout = new FrameLayout(this) { Id = View.GenerateViewId() });
            _textDescription = FindViewById<TextView>(Resource.Id.text_description);
            _textDescription.Text = Localization.LogoDescription;
            _logo = FindViewById<ImageView>(Resource.Id.logo);
            _logo.SetImageResource(Resource.Drawable.LightbulbLogo);

            // A registered user lands on the activation screen and everyone else on login. With
            // false, no transition animation plays for the first screen.
            if (_isRegistered)
            {
                ShowActivationFragment(false);
            }
            else
            {
                ShowLoginFragment(false);
            }

            #region In-App updates Google
            // A FakeAppUpdateManager from the Play Core testing package supplies the update info.
            // AppUpdateSuccessListener receives it, together with the flexible update type as an
            // int.
            var fakeAppUpdateManager = new FakeAppUpdateManager(this);
            var res = fakeAppUpdateManager.AppUpdateInfo;
            res.AddOnSuccessListener(new AppUpdateSuccessListener(fakeAppUpdateManager, this, (int)AppUpdateType.Flexible));
            #endregion

        }

        /// <summary>
        /// Shrinks the logo to 60% and slides the registration form in from the left.
        /// </summary>
        public void ShowRegisterFragment(bool animate = true)
        {
            ScaleLogo(0.6f);

            var transaction = SupportFragmentManager.BeginTransaction();
            if (animate)
                transaction.SetCustomAnimations(Resource.Animation.enter_from_left, Resource.Animation.exit_to_right);

            transaction.Replace(_layout.Id, new RegisterFragment()).Commit();
        }

        /// <summary>
        /// Restores the logo to full size. Login enters from the right, the opposite direction to
        /// registration.
        /// </summary>
        public void ShowLoginFragment(bool animate = true)
        {
            ScaleLogo(1f);

            var transaction = SupportFragmentManager.BeginTransaction();
            if (animate)
                transaction.SetCustomAnimations(Resource.Animation.enter_from_right, Resource.Animation.exit_to_left);

            transaction.Replace(_layout.Id, new LoginFragment()).Commit();
        }

        /// <summary>
        /// Activation uses a fade transition and a logo at 80%.
        /// </summary>
        public void ShowActivationFragment(bool animate = true)
        {
            ScaleLogo(0.8f);

            var transaction = SupportFragmentManager.BeginTransaction();
            if (animate)
                transaction.SetTransition(AndroidX.Fragment.App.FragmentTransaction.TransitFragmentFade);

            transaction.Replace(_layout.Id, new ActivationFragment()).Commit();
        }

        public void OnLoginSuccess()
        {
            // Finish after starting the main screen takes this activity off the back stack, so
            // Back won't return to login.
            StartActivity(typeof(MainTabActivity));
            Finish();
        }

        public void OnRegisterSuccess()
        {
            ShowActivationFragment(animate: true);
        }

        /// <summary>
        /// Resizes the logo in place, keeping it square: with logo_original_size at 200 px and
        /// value 0.6, both sides become 120 px (the int cast truncates).
        /// </summary>
        private void ScaleLogo(float value)
        {
            var originalSize = Resources.GetDimensionPixelSize(Resource.Dimension.logo_original_size);
            _logo.LayoutParameters.Height = (int)(originalSize * value);
            _logo.LayoutParameters.Width = (int)(originalSize * value);
        }

        #region animator listener methods
        /// <summary>
        /// The animated value is read as an int pixel size and applied to both sides, so the logo
        /// stays square at every frame.
        /// </summary>
        public void OnAnimationUpdate(ValueAnimator animation)
        {
            int height = (int)animation.AnimatedValue;
            _logo.LayoutParameters.Height = height;
            _logo.LayoutParameters.Width = height;
            _logo.RequestLayout();
        }

        /// <summary>
        /// Lays out the whole root once the animation ends and detaches every listener, so this
        /// activity gets no more callbacks from that animator.
        /// </summary>
        public void OnAnimationEnd(Animator animation)
        {
            FindViewById<ViewGroup>(Resource.Id.root).RequestLayout();
            animation.RemoveAllListeners();
        }

        public void OnAnimationCancel(Animator animation)
        {
        }

        public void OnAnimationRepeat(Animator animation)
        {
        }

        public void OnAnimationStart(Animator animation)
        {
        }
        #endregion
    }

}
