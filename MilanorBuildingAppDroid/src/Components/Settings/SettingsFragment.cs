/*
 * Builds the settings screen in code and returns it for the fragment's view. OnCreateView builds
 * an information panel and a support panel, which store their value fields and child views in
 * fields, then calls LoadData to fill those fields from the view model. It then wraps everything
 * in a ScrollView. The logout button and the two support views raise click events that lead to
 * async handlers. Those handlers share one lazily created ProgressDialog, call the view model, and
 * report the outcome with toasts or dialogs. OnPause writes the edited device name back to the
 * view model.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Milanor.Building.App.Droid.Components.Base;
using Milanor.Building.App.Droid.Components.Settings.Views;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.ViewModel;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace Milanor.Building.App.Droid.Components.Settings
{
    /// <summary>
    /// Settings fragment bound to SettingsViewModel through FragmentBase, which supplies the
    /// ViewModel property used by every handler below.
    /// </summary>
    public class SettingsFragment : FragmentBase<SettingsViewModel>
    {
        private Button _logoutButton;
        /// <summary>
        /// Shared by the upload, feedback and logout handlers; the first of them to run creates it
        /// against the host Activity.
        /// </summary>
        private ProgressDialog _progressDialog;
        private FeedbackView _feedbackView;
        private RecoveryView _recoveryView;
        private TextView _usernameValue;
        private TextView _versionValue;
        /// <summary>
        /// Editable field for the custom device name; LoadData seeds it and OnPause copies its text
        /// back into the view model.
        /// </summary>
        private EditText _deviceValue;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Factory used in place of the constructor; the fragment takes no arguments.
        /// </summary>
        public static SettingsFragment New()
        {
            return new SettingsFragment();
        }

        /// <summary>
        /// Order matters: CreateInformationSection and CreateSupportSection assign the value
        /// fields, so LoadData can only run after both have returned.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            int margins = (int)Resources.GetDimension(Resource.Dimension.default_margin);

            // Letting the layout take focus before its children keeps the device-name EditText
            // from being the first focus target when the screen opens.
            LinearLayout mainLayout = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical,
                FocusableInTouchMode = true,
                DescendantFocusability = DescendantFocusability.BeforeDescendants,
            };

            View informationSection = CreateInformationSection();
            informationSection.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            {
                TopMargin = margins,
                LeftMargin = margins,
                RightMargin = margins,
            };

            // Only the last section gets a bottom margin, so panels are separated by a single
            // margin each rather than two.
            View supportSection = CreateSupportSection();
            supportSection.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            {
                TopMargin = margins,
                LeftMargin = margins,
                RightMargin = margins,
                BottomMargin = margins
            };
            
            mainLayout.AddView(informationSection);
            mainLayout.AddView(supportSection);

            // Fills the fields each time the view is rebuilt, so returning to the fragment shows
            // current view-model values.
            LoadData();
            
            // The panels are stacked in a ScrollView so the taller support views remain reachable
            // on small screens.
            ScrollView scrollView = new ScrollView(Context);
            scrollView.AddView(mainLayout);

            return scrollView;
        }

        public override void OnPause()
        {
            // Saves whatever the user typed, including an empty string, whenever the fragment
            // pauses; there is no separate save button.
            ViewModel.CustomDeviceName = _deviceValue.Text;
            base.OnPause();
        }

        private void LoadData()
        {
            // Null username or version text falls back to an empty string so the TextViews never
            // show the literal word null.
            _usernameValue.Text = ViewModel.CurrentLogin.Username ?? "";
            _versionValue.Text = ViewModel.GetVersionInfo() ?? "";
            // The default device name appears as a hint, so it is visible only while the custom
            // name field is empty.
            _deviceValue.Hint = ViewModel.DeviceName;
            _deviceValue.Text = ViewModel.CustomDeviceName;
        }

        /// <summary>
        /// Detaches the handlers attached in the two Create methods, so the buttons no longer keep
        /// the fragment referenced after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _logoutButton.Click -= LogoutButtonOnClick;
                _feedbackView.ButtonClicked -= SendFeedbackOnButtonClicked;
                _recoveryView.ButtonClicked -= UploadDatabaseOnButtonClicked;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds three label/value rows (username, version, device) plus the logout button inside
        /// one titled PanelView. It assigns _usernameValue, _versionValue, _deviceValue and
        /// _logoutButton as it goes.
        /// </summary>
        private View CreateInformationSection()
        {
            int margins = (int)Resources.GetDimension(Resource.Dimension.default_margin);
            Color weakTextColor = Context.GetColorCompat(Resource.Color.primary);
            Color textColor = Context.GetColorCompat(Resource.Color.text);

            // SETTINGS PANEL
            PanelView settingsPanel = new PanelView(Context)
            {
                ShowTitle = true,
                ShowSubTitle = false,
                Title = Localization.InformationTitle
            };

            // USERNAME
            LinearLayout usernameSection = new LinearLayout(Context);
            usernameSection.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,ViewGroup.LayoutParams.WrapContent);
            usernameSection.Orientation = Orientation.Horizontal;
            usernameSection.SetBackgroundColor(weakTextColor);

            TextView usernameLabel = new TextView(Context);
            // A zero width with weight 1 on both children splits each row evenly, so labels and
            // values line up in two equal columns.
            usernameLabel.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent)
            {
                Weight = 1,
                TopMargin = margins,
                LeftMargin = margins,
                RightMargin = margins
            };
            usernameLabel.Text = Localization.Username + ":";

            _usernameValue = new TextView(Context);
            // Lets the user select and copy the username.
            _usernameValue.SetTextIsSelectable(true);
            _usernameValue.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent)
            {
                Weight = 1,
                TopMargin = margins,
                LeftMargin = margins,
                RightMargin = margins
            };

            usernameSection.AddView(usernameLabel);
            usernameSection.AddView(_usernameValue);

            // VERSION
            LinearLayout versionSection = new LinearLayout(Context);
            versionSection.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            versionSection.Orientation = Orientation.Horizontal;
            versionSection.SetBackgroundColor(weakTextColor);

            TextView versionLabel = new TextView(Context);
            versionLabel.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent)
            {
                Weight = 1,
                TopMargin = margins,
                LeftMargin = margins,
                RightMargin = margins
            };
            versionLabel.Text = $"{Localization.VersionBuild}:";

            _versionValue = new TextView(Context);
            _versionValue.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent)
            {
                Weight = 1,
                TopMargin = margins,
                LeftMargin = margins,
                RightMargin = margins
            };
            versionSection.AddView(versionLabel);
            versionSection.AddView(_versionValue);

            // DEVICE
            LinearLayout deviceSection = new LinearLayout(Context);
            deviceSection.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            deviceSection.Orientation = Orientation.Horizontal;
            deviceSection.SetBackgroundColor(weakTextColor);

            TextView deviceLabel = new TextView(Context);
            deviceLabel.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent)
            {
                Weight = 1,
                TopMargin = margins,
                LeftMargin = margins,
                RightMargin = margins
            };
            deviceLabel.Text = $"{Localization.DeviceName}:";

            // Removing the background and padding makes the EditText look like the TextViews
            // beside it, while keeping it editable.
            _deviceValue = new EditText(Context)
            {
                Background = null
            };
            _deviceValue.SetPadding(0,0, 0, 0);
            _deviceValue.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent)
            {
                Weight = 1,
                TopMargin = margins,
                LeftMargin = margins,
                RightMargin = margins
            };

            deviceSection.AddView(deviceLabel);
            deviceSection.AddView(_deviceValue);

            // LOGOUT
            _logoutButton = new Button(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                {
                    TopMargin = margins
                },
                Text = Localization.Logout
            };
            _logoutButton.SetTextColor(textColor);

            settingsPanel.AddView(usernameSection);
            settingsPanel.AddView(versionSection);
            settingsPanel.AddView(deviceSection);
            settingsPanel.AddView(_logoutButton);

            // Subscribed after the button is added to the panel; Dispose removes this same
            // handler.
            _logoutButton.Click += LogoutButtonOnClick;

            return settingsPanel;
        }

        /// <summary>
        /// Builds the titled support panel holding the feedback and recovery views, and routes
        /// their ButtonClicked events to this fragment's handlers.
        /// </summary>
        private View CreateSupportSection()
        {
            PanelView panelView = new PanelView(Context)
            {
                ShowTitle = true,
                ShowSubTitle = false,
                Title = Localization.SupportTitle
            };

            _feedbackView = new FeedbackView(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
            };

            _recoveryView = new RecoveryView(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
            };

            panelView.AddView(_feedbackView);
            panelView.AddView(_recoveryView);

            _feedbackView.ButtonClicked += SendFeedbackOnButtonClicked;
            _recoveryView.ButtonClicked += UploadDatabaseOnButtonClicked;

            return panelView;
        }

        /// <summary>
        /// Returns two lines for the feedback call, in the form "Model: &lt;device&gt;,
        /// &lt;manufacturer&gt; &lt;model&gt;\nOS: Android, Version: &lt;release&gt;", read from
        /// Android.OS.Build.
        /// </summary>
        private string GetDeviceInformation()
        {
            var information = $"Model: {Android.OS.Build.Device}, {Android.OS.Build.Manufacturer} {Android.OS.Build.Model}\n";
            information += $"OS: Android, Version: {Android.OS.Build.VERSION.Release}";
            return information;
        }

        /// <summary>
        /// Async void because it is an event handler. A non-cancelable progress dialog blocks the
        /// UI while the view model uploads the database. Success shows a confirmation alert;
        /// server-communication errors show a no-connection toast; any other exception shows a
        /// generic error toast.
        /// </summary>
        private async void UploadDatabaseOnButtonClicked(object sender, EventArgs eventArgs)
        {
            if (_progressDialog is null)
                _progressDialog = new ProgressDialog(Activity, Resource.Style.Dialog);

            _progressDialog.SetMessage(Localization.Uploading);
            // Non-cancelable so the user cannot dismiss the dialog and start a second upload while
            // the first is still running.
            _progressDialog.SetCancelable(false);
            _progressDialog.Show();

            try
            {
                await ViewModel.UploadDb();

                _progressDialog?.Dismiss();
                // The dialog is dismissed before the alert is shown, so the confirmation does not
                // appear beneath the progress dialog.
                new AlertDialog.Builder(Context)
                    .SetMessage(Localization.UploadedDB)
                    .Show();
            }
            catch (Exception exception)
            {
                // Only MilanorBuildingException with the SERVER_COMMUNICATION_EXCEPTION type
                // counts as a connectivity problem; every other failure gets the generic message.
                if (exception is MilanorBuildingException e
                    && e.Type == ErrorType.SERVER_COMMUNICATION_EXCEPTION)
                {
                    Toast.MakeText(Context, Localization.NoConnectionMessage, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(Context, Localization.UnknownErrorOccurredMessage, ToastLength.Short).Show();
                }
            }

            // Runs on both the success and the failure path, so the progress dialog never stays
            // open after an error.
            _progressDialog?.Dismiss();
        }

        /// <summary>
        /// Sends the feedback text with device information. The send button stays disabled until
        /// the call returns, so repeated taps cannot queue duplicate submissions. Empty text
        /// returns early without calling the view model.
        /// </summary>
        private async void SendFeedbackOnButtonClicked(object sender, EventArgs eventArgs)
        {
            if (_progressDialog is null)
                _progressDialog = new ProgressDialog(Activity, Resource.Style.Dialog);

            _progressDialog.SetMessage(Localization.Sending);
            _progressDialog.SetCancelable(false);
            _progressDialog.Show();
            _feedbackView.SendButton.Enabled = false;

            var textValue = _feedbackView.TextAreaText;

            // Null or empty text re-enables the button, hides the dialog and returns without a
            // network call or any message to the user.
            if (string.IsNullOrEmpty(textValue))
            {
                _feedbackView.SendButton.Enabled = true;
                _progressDialog.Dismiss();
                return;
            }

            // SendFeedback reports failure through its boolean result, so this path has no
            // try/catch, unlike the upload and logout handlers.
            var callResult = await ViewModel.SendFeedback(textValue, GetDeviceInformation());

            if (callResult)
            {
                // Clears the text only on success, so after a failure the typed feedback is still
                // there to resend.
                _feedbackView.TextAreaText = null;
                Toast.MakeText(Context, Localization.FeedbackSuccess, ToastLength.Long).Show();
            }
            else
            {
                Toast.MakeText(Context, Localization.UnknownErrorOccurredMessage, ToastLength.Long).Show();
            }

            _feedbackView.SendButton.Enabled = true;
            _progressDialog.Dismiss();
        }

        /// <summary>
        /// Asks for confirmation first; only the positive button reaches ConfirmLogout, and Cancel
        /// just closes the dialog.
        /// </summary>
        private void LogoutButtonOnClick(object sender, EventArgs eventArgs)
        {
            new AlertDialog.Builder(Context)
                .SetTitle(Localization.Logout)
                .SetMessage(Localization.LogoutWarning)
                .SetPositiveButton(Localization.OK, new EventHandler<DialogClickEventArgs>((s, args) => ConfirmLogout()))
                .SetNegativeButton(Localization.Cancel, (IDialogInterfaceOnClickListener)null)
                .Show();
        }

        /// <summary>
        /// Runs the view-model logout behind the progress dialog. On success it starts AuthActivity
        /// and finishes the current activity, so Back cannot return to settings. Connectivity
        /// failures show a toast; other exceptions go to ExceptionHelper with the view model and
        /// context.
        /// </summary>
        private async void ConfirmLogout()
        {
            if (_progressDialog is null)
                _progressDialog = new ProgressDialog(Activity, Resource.Style.Dialog);

            _progressDialog.SetMessage(Localization.Loading);
            _progressDialog.SetCancelable(false);
            _progressDialog.Show();

            try
            {
                await ViewModel.Logout();
                _progressDialog?.Dismiss();
                // The dialog was already dismissed above, before the activity is replaced.
                Activity.StartActivity(typeof(Authentication.AuthActivity));
                Activity.Finish();
            }
            catch (Exception exception)
            {
                if (exception is MilanorBuildingException e
                    && e.Type == ErrorType.SERVER_COMMUNICATION_EXCEPTION)
                {
                    Toast.MakeText(Context, Localization.NoConnectionMessage, ToastLength.Short).Show();
                }
                else
                {
                    ExceptionHelper.HandleException(exception, ViewModel, Context);
                }
            }

            _progressDialog?.Dismiss();
        }
    }
}
