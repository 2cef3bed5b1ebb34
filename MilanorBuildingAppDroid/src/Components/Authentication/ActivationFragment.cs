/*
 * Shows the account-activation screen, which names the login that still needs activation and
 * offers two actions. Refresh asks the server whether the account is active yet and moves on to
 * the main screen if it is. Cancel logs out and goes back to the login screen. The view model is
 * resolved once in OnCreate, and OnCreateView reads its CurrentLogin, so OnCreate has to run
 * first. Both buttons share this fragment as their click listener and are told apart in OnClick.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Translations;
using AndroidX.Fragment.App;
using Android.Views;

namespace Milanor.Building.App.Droid.Components.Authentication
{
    internal class ActivationFragment : AndroidX.Fragment.App.Fragment, View.IOnClickListener
    {
        /// <summary>
        /// Views cached in OnCreateView and compared by reference in OnClick to decide which action
        /// to run.
        /// </summary>
        private Button _refreshButton;
        /// <summary>
        /// Created on the first Refresh and reused on later ones, so repeated taps don't stack new
        /// dialogs.
        /// </summary>
        private ProgressDialog _progressDialog;
        private TextView _cancelLink;

        public AccountNotActivatedViewModel ViewModel { get; private set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Resolves only when nothing is set yet, so an existing view model is kept when
            // OnCreate runs again.
            if (ViewModel == null)
                ViewModel = IocConfig.Resolve<AccountNotActivatedViewModel>();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_activation, container, false);
            TextView confirmation = view.FindViewById<TextView>(Resource.Id.confirmation_text);

            _refreshButton = view.FindViewById<Button>(Resource.Id.refreshButton);
            _cancelLink = view.FindViewById<TextView>(Resource.Id.cancel_link);

            // Puts the current username into the localized confirmation template. CurrentLogin
            // must be set on the resolved view model, or this line throws.
            confirmation.Text = String.Format(Localization.ConfirmationText, ViewModel.CurrentLogin.Username);

            _refreshButton.Text = Localization.Refresh;
            _cancelLink.Text = Localization.Cancel;

            _refreshButton.SetOnClickListener(this);
            _cancelLink.SetOnClickListener(this);

            return view;
        }

        /// <summary>
        /// async void, so every failure has to be caught here: nothing awaits this method.
        /// </summary>
        private async void Refresh()
        {
            if (_progressDialog == null)
                _progressDialog = new ProgressDialog(Context, Resource.Style.MyTheme_Dark_Dialog);

            _progressDialog.SetMessage(Localization.Loading);
            // Not cancelable, so the user can't dismiss the dialog while the server check is
            // running.
            _progressDialog.SetCancelable(false);
            _progressDialog.Show();

            try
            {
                // Without a connection, no server call is made and the user only gets a toast.
                if (!ConnectivityHelper.IsConnectedOrConnecting(Context))
                    Toast.MakeText(Context, Localization.ConnectionRequired, ToastLength.Short).Show();
                else
                {
                    // The dialog was already dismissed in the catch path if this throws, because
                    // the Dismiss below runs after the try/catch in both cases.
                    bool confirmed = await ViewModel.CheckIfAccountIsActivatedOnServer();

                    if (confirmed)
                    {
                        ((AuthActivity)Activity).OnLoginSuccess();
                    }
                    else
                    {
                        Toast.MakeText(Context, Localization.NotActivated, ToastLength.Short).Show();
                    }
                }
            }
            catch (Exception)
            {
                Toast.MakeText(Context, Localization.ActivationFailed, ToastLength.Short).Show();
            }

            // Reached on every path through the try block, including the connection and exception
            // toasts, so the dialog never stays open.
            _progressDialog?.Dismiss();
        }

        /// <summary>
        /// The spinner is dismissed whether or not logging out succeeds.
        /// </summary>
        private async void Cancel()
        {
            try
            {
                var progress = new SpinningProgressDialog(Context);
                progress.Show();
                try
                {
                    // An exception from LogOut still runs the finally, then goes on to the outer
                    // catch, which skips the switch to the login screen.
                    await ViewModel.LogOut();
                }
                finally
                {
                    progress.Dismiss();
                }

                ((AuthActivity)Activity).ShowLoginFragment(animate: true);
            }
            catch (Exception e)
            {
                e.HandleException(ViewModel, Context);
            }
        }

        public void OnClick(View v)
        {
            // Reference equality against the cached views. Any other view is ignored.
            if (v == _refreshButton)
            {
                Refresh();
            }
            else if (v == _cancelLink)
            {
                Cancel();
            }
        }
    }
}
