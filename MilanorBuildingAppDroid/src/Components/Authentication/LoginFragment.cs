/*
 * Login screen: it reads and validates the credentials, runs the login through the view model and
 * sends the user on according to the returned error code. A successful login opens the main
 * screen, an inactive account goes to the activation screen, and any other code is shown as a
 * toast. Progress reports from the login arrive through IProgress and update the loading dialog.
 * When the view model allows it, a label lists the servers in a popup, and choosing one switches
 * the server. Other links start a password reset or open the registration web page in the device's
 * current language.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using Milanor.Building.App.Droid.Components.Base;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Google.Android.Material.TextField;
using Java.Util;
using System.Linq;
using AndroidX.AppCompat.Widget;

namespace Milanor.Building.App.Droid.Components.Authentication
{
    public class LoginFragment : FragmentBase<LoginViewModel>, View.IOnClickListener, IProgress<SyncProgress>, AndroidX.AppCompat.Widget.PopupMenu.IOnMenuItemClickListener
    {
        /// <summary>
        /// Registration address. The device's language tag goes at the end, for example "en-US".
        /// </summary>
        private readonly string REGISTER_URL = "https://www.register-portal.example/register/?culture=";

        private Button _loginBtn;
        private TextView _registerLabel;
        private TextView _titleLabel;

        private EditText _usernameInput;
        private EditText _passwordInput;

        private TextView _forgotPasswordLabel;
        private TextView _changeServerLabel;

        /// <summary>
        /// Created lazily by Login and reused. Report also writes to it, so it has to exist before
        /// progress messages can show up.
        /// </summary>
        private ProgressDialog _progressDialog;

        private TextInputLayout _usernameLayout;
        private TextInputLayout _passwordLayout;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_login, container, false);
            _usernameLayout = view.FindViewById<TextInputLayout>(Resource.Id.usernameLayout);
            _passwordLayout = view.FindViewById<TextInputLayout>(Resource.Id.passwordLayout);
            
            _usernameInput = view.FindViewById<EditText>(Resource.Id.usernameInput);
            _passwordInput = view.FindViewById<EditText>(Resource.Id.passwordInput);
            

            _loginBtn = view.FindViewById<Button>(Resource.Id.loginBtn);
            _forgotPasswordLabel = view.FindViewById<TextView>(Resource.Id.forgotPasswordLabel);
            _registerLabel = view.FindViewById<TextView>(Resource.Id.registerLabel);
            _changeServerLabel = view.FindViewById<TextView>(Resource.Id.changeServerLabel);
            _titleLabel = view.FindViewById<TextView>(Resource.Id.titleLabel);

            // LoadViews runs after every FindViewById above, because it writes to all of those
            // views.
            LoadViews();
            BindValidation();

            return view;
        }

        private void LoadViews()
        {
            _titleLabel.Text = Localization.LoginToYourAccount;
            _usernameInput.Text = ViewModel.Username;
            _usernameLayout.Hint = Localization.Email;
            _passwordLayout.Hint = Localization.Password;
            _loginBtn.Text = Localization.Login;
            _loginBtn.SetOnClickListener(this);
            _forgotPasswordLabel.Text = Localization.ForgotPassword;
            _forgotPasswordLabel.SetOnClickListener(this);
            _registerLabel.Text = Localization.Register;
            _registerLabel.SetOnClickListener(this);
            // The label starts hidden. BindChangeServerLabel shows it only when the view model
            // allows changing the server.
            _changeServerLabel.Visibility = ViewStates.Gone;
            BindChangeServerLabel();
        }

        /// <summary>
        /// Called again after each login attempt, so the label's visibility and text follow the
        /// view model's current state.
        /// </summary>
        private void BindChangeServerLabel()
        {
            if(_changeServerLabel != null)
            {
                if (ViewModel.IsServerChangeAllowed)
                {
                    _changeServerLabel.Text = ViewModel.GetServerDetails();
                    _changeServerLabel.SetOnClickListener(this);
                    _changeServerLabel.Visibility = ViewStates.Visible;
                }
                else
                {
                    _changeServerLabel.Visibility = ViewStates.Gone;
                }
            } 
        }

        /// <summary>
        /// Copies the inputs into the view model. Both values are trimmed, so leading or trailing
        /// spaces in the password are removed as well.
        /// </summary>
        private void BindViews()
        {
            ViewModel.Username = _usernameInput.Text.Trim();
            ViewModel.Password = _passwordInput.Text.Trim();
        }

        private void BindValidation()
        {
            // Each rule is looked up by the enum member's name as a string and attached to its
            // input field.
            ViewModel.ValidationRules.Get(ValidationRuleType.Username.ToString()).BindToView(_usernameInput);
            ViewModel.ValidationRules.Get(ValidationRuleType.Password.ToString()).BindToView(_passwordInput);
        }

        /// <summary>
        /// Binds first so that validation checks what is in the fields now, not values left over
        /// from an earlier attempt.
        /// </summary>
        private bool ValidateFields()
        {
            BindViews();
            return ViewModel.Validate().IsValid;
        }

        /// <summary>
        /// Executes login and according to the Error Code returned, performs the correspondent procedure
        /// </summary>
        private async void Login()
        {            
            // We don't want to go and bother the resolver 
            // if input isn't right
            if (!ValidateFields()) return;
            
            // Lazily created, like the dialog on the activation screen, so repeated logins reuse
            // one dialog.
            if (_progressDialog == null)
                _progressDialog = new ProgressDialog(Context, Resource.Style.MyTheme_Dark_Dialog);

            _progressDialog.SetMessage(Localization.Loading);
            _progressDialog.SetCancelable(false);
            _progressDialog.Show();

            try
            {                
                // Offline, no login request is made. Execution still reaches the cleanup code
                // after the try/catch.
                if (!ConnectivityHelper.IsConnectedOrConnecting(Context))
                    Toast.MakeText(Context, Localization.ConnectionRequired, ToastLength.Short).Show();
                else
                {
                    // We execute login process
                    var loginResult = await ViewModel.DoLogin(this);
                                                                                
                    // Depending on the result we can ask the user to activate the account
                    _progressDialog?.Dismiss();

                    // Chooses the next step from the result code. For example, AccountNotActivated
                    // goes to the activation screen instead of the main screen.
                    switch (loginResult.Code)
                    {
                        case ErrorType.None:
                            ((AuthActivity)Activity).OnLoginSuccess();
                            break;

                        case ErrorType.AccountNotActivated:
                            ((AuthActivity)Activity).ShowActivationFragment(animate: true);
                            break;

                        default:
                            // Any other code shows the server's localized message without leaving
                            // this screen.
                            Toast.MakeText(Context, loginResult.LocalizedMessage, ToastLength.Short).Show();
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                // A connection error raised during login gets the short no-connection toast. Every
                // other exception is logged, shown in an alert and then handed to the view model.
                if (exception is MilanorBuildingException e && e.Type == ErrorType.NoConnection)
                {
                    Toast.MakeText(Context, Localization.NoConnectionMessage, ToastLength.Short).Show();
                }
                else
                {
                    Console.WriteLine(exception);
                    OnErrorOccured();
                    ViewModel?.HandleException(exception, exception.Message);
                }
            }

            // When the view model holds neither credential after the attempt, both fields are
            // cleared to match it.
            if (ViewModel.Username == null && ViewModel.Password == null)
            {
                _usernameInput.Text = null;
                _passwordInput.Text = null;
            }

            BindChangeServerLabel();

            // Reached on every path, including offline and exceptions, so the dialog closes even
            // when the switch never ran.
            _progressDialog?.Dismiss();
        }

        /// <summary>
        /// Shows an alert after an unknown exception is thrown
        /// </summary>
        private void OnErrorOccured()
        {
            // Skipped when the fragment has no Context, which is the case once it is detached from
            // its activity.
            if (Context != null)
            {
                var alert = new AndroidX.AppCompat.App.AlertDialog.Builder(Context);
                alert.SetTitle(Localization.Attention);
                alert.SetMessage(Localization.UnknownErrorOccurredMessage);
                alert.SetNegativeButton(Localization.OK, (sender, args) => { });
                alert.Show();
            }
        }

        /// <summary>
        /// Method that allows us to receive updates from the current process.
        /// It can be the Sync Process or the client
        /// </summary>
        /// <param name="syncProgress"></param>
        public void Report(SyncProgress syncProgress)
        {
            // The message goes through RunOnUiThread so the dialog is changed on the UI thread,
            // whatever thread reports the progress. It is null-safe in case no dialog exists yet.
            this.RunOnUiThread(() =>
            {
                _progressDialog?.SetMessage(syncProgress.Message);
            });
        }

        public void OnClick(View v)
        {
            if (v == _loginBtn)
            {
                Login();
            }
            else if (v == _forgotPasswordLabel)
            {
                ForgotPassword();
            }
            else if (v == _registerLabel)
            {
                // The device's default locale as a language tag, for example "en-US", is added to
                // the registration address.
                var culture = Locale.Default.ToLanguageTag();
                var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(REGISTER_URL + culture));
                StartActivity(intent);
            }
            else if (v == _changeServerLabel)
            {
                // The one group id is also passed as the order value, so all items share the same
                // order and appear in the order they are added.
                int groupId = 0;

                var popup = new AndroidX.AppCompat.Widget.PopupMenu(Context, v);

                var values = from ServerType s in Enum.GetValues(typeof(ServerType))
                             select s;

                foreach (var value in values)
                {
                    // Each menu item id is the enum value's integer, so OnMenuItemClick can cast
                    // it straight back. Its title is the enum member's name.
                    popup.Menu.Add(groupId, (int)value, groupId, value.ToString());
                }

                popup.SetOnMenuItemClickListener(this);
                popup.Show();
            }
        }

        private async void ForgotPassword()
        {
            SpinningProgressDialog progress = null;
            try
            {
                progress = new SpinningProgressDialog(Context);
                progress.Show();

                // Binds first so that the reset request uses the email currently typed in the
                // username field.
                BindViews();
                var result = await ViewModel.ForgotPassword();
                progress.Dismiss();

                // Checked after the await, because the fragment may have been detached in the
                // meantime.
                if (Context != null)
                {
                    // An invalid result means the entered email was rejected, and the
                    // invalid-email toast is shown instead of the confirmation.
                    if (!result.IsValid)
                        Toast.MakeText(Context, Localization.InvalidEmail, ToastLength.Short).Show();
                    else
                        Toast.MakeText(Context, Localization.ForgotPasswordMessage, ToastLength.Short).Show();
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // Null-conditional because the dialog constructor itself may have thrown before
                // progress was set.
                progress?.Dismiss();
                Toast.MakeText(Context, Localization.ForgotPasswordError, ToastLength.Short).Show();
            }
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            // Reverses the cast done when the popup was built, for example ItemId 2 becomes
            // (ServerType)2.
            var serverType = (ServerType)item.ItemId;
            
            UpdateServer(serverType);

            // Returning true marks the click as handled.
            return true;
        }

        /// <summary>
        /// Any failure in ChangeServer is reported here, and the spinner is closed in every case.
        /// </summary>
        private async void UpdateServer(ServerType server)
        {
            var progress = new SpinningProgressDialog(Context);
            progress.Show();
            try
            {
                await ViewModel.ChangeServer(server);
                // The label shows the new server details only if ChangeServer finished without
                // throwing.
                _changeServerLabel.Text = ViewModel.GetServerDetails();
            }
            catch (Exception e)
            {
                e.HandleException(ViewModel, Context);
            }
            finally
            {
                progress.Dismiss();
            }
        }
    }
}
