/*
 * Runs the account sign-up form. OnCreateView inflates the layout, caches its widgets and shows a
 * progress bar. Meanwhile LoadData resolves a RegisterViewModel and calls GetAvailableLanguages on
 * a background thread, then LoadView reveals the form, sets the labels, applies the culture and
 * binds validation rules. The country and language selectors call back into the fragment through
 * IDropDownHandler; each call re-localizes the form, refreshes the language list and rebuilds the
 * state list. Pressing register copies the inputs into the view model, validates them, checks
 * connectivity and awaits DoRegister, reporting problems as toasts.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Rules;
using Milanor.Building.Common.Translations;
using Milanor.Common.Culture;
using Milanor.Common.Enums;
using Google.Android.Material.TextField;
using AndroidX.Fragment.App;
using Translations = Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Authentication
{
    /// <summary>
    /// The fragment is its own click listener and its own handler for both drop-downs, so every
    /// user event on this screen lands in one of its methods.
    /// </summary>
    public class RegisterFragment : AndroidX.Fragment.App.Fragment, View.IOnClickListener, IDropDownHandler<CountryType>, IDropDownHandler<LanguageType>
    {
        /// <summary>
        /// The progress bar is visible and the form invisible from OnCreateView until LoadView
        /// swaps them after the languages have loaded.
        /// </summary>
        private ProgressBar _progress;
        private ViewGroup _registerLayout;

        private TextInputLayout _emailLayout, _passwordLayout, _confirmPasswordLayout, _firstnameLayout, _lastNameLayout, _companyLayout;
        private LanguageSelector _languageInput;
        private CountrySelector _countryInput;
        private StateSpinner _stateInput;
        private TextView _loginLabel;
        private EditText _emailInput, _passwordInput, _confirmPasswordInput, _firstnameInput, _lastNameInput, _companyInput;
        private Button _registerBtn;

        /// <summary>
        /// Assigned in LoadData before its first await, and kept if the view is created again.
        /// Listeners are attached only after LoadData is called, so every handler below can rely on
        /// it being set.
        /// </summary>
        public RegisterViewModel ViewModel { get; private set; }

        /// <summary>
        /// Created on the first Register call that passes validation, then reused by later
        /// attempts.
        /// </summary>
        private ProgressDialog _progressDialog = null;


        /// <summary>
        /// Every widget lookup must come before LoadData, because LoadView and Localize use these
        /// fields.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.register, container, false);

            _registerLayout = view.FindViewById<ViewGroup>(Resource.Id.register_panel);
            _progress = view.FindViewById<ProgressBar>(Resource.Id.progress_bar);

            // Keeps the form hidden while the view model loads, so the user cannot type into
            // fields whose hints and rules are not set yet.
            _registerLayout.Visibility = ViewStates.Invisible;
            _progress.Visibility = ViewStates.Visible;

            _emailLayout = view.FindViewById<TextInputLayout>(Resource.Id.email_layout);
            _passwordLayout = view.FindViewById<TextInputLayout>(Resource.Id.password_layout);
            _confirmPasswordLayout = view.FindViewById<TextInputLayout>(Resource.Id.confirm_password_layout);
            _firstnameLayout = view.FindViewById<TextInputLayout>(Resource.Id.firstname_layout);
            _lastNameLayout = view.FindViewById<TextInputLayout>(Resource.Id.lastname_layout);
            _companyLayout = view.FindViewById<TextInputLayout>(Resource.Id.company_layout);

            _languageInput = view.FindViewById<LanguageSelector>(Resource.Id.language_input);
            _countryInput = view.FindViewById<CountrySelector>(Resource.Id.country_input);
            _stateInput = view.FindViewById<StateSpinner>(Resource.Id.state_input);

            _emailInput = view.FindViewById<EditText>(Resource.Id.email_input);
            _passwordInput = view.FindViewById<EditText>(Resource.Id.password_input);
            _confirmPasswordInput = view.FindViewById<EditText>(Resource.Id.confirm_password_input);
            _firstnameInput = view.FindViewById<EditText>(Resource.Id.firstname_input);
            _lastNameInput = view.FindViewById<EditText>(Resource.Id.lastname_input);
            _companyInput = view.FindViewById<EditText>(Resource.Id.company_input);

            _registerBtn = view.FindViewById<Button>(Resource.Id.register_btn);
            _loginLabel = view.FindViewById<TextView>(Resource.Id.login_label);

            // LoadData returns at its first await, so OnCreateView does not wait for the language
            // lookup before finishing.
            LoadData();

            // Wrapping the fragment in a WeakReference means the selector's reference alone does
            // not keep the fragment reachable.
            _languageInput.DropDownHandler = new WeakReference<IDropDownHandler<LanguageType>>(this);
            _countryInput.DropDownHandler = new WeakReference<IDropDownHandler<CountryType>>(this);

            _registerBtn.SetOnClickListener(this);
            _loginLabel.SetOnClickListener(this);

            return view;
        }

        /// <summary>
        /// Reuses an existing ViewModel, so entries held by it survive a second call of
        /// OnCreateView on the same fragment.
        /// </summary>
        private async void LoadData()
        {
            if (ViewModel == null)
                ViewModel = IocConfig.Resolve<RegisterViewModel>();

            // The result is discarded here. LoadView calls GetAvailableLanguages again on the UI
            // thread and uses that return value for the selector.
            await Task.Run(() =>
            {
                ViewModel.GetAvailableLanguages();
            });

            // Runs only after the background call completes, so the form appears only after the
            // view model has done that first call.
            LoadView();
        }

        private void LoadView()
        {
            // The guard skips all UI work if the panel was not found in the inflated layout.
            if(_registerLayout != null)
            {
                _progress.Visibility = ViewStates.Gone;
                _registerLayout.Visibility = ViewStates.Visible;

                // Localize runs first and writes the default language and country into the view
                // model. UpdateCulture then builds the culture from those values.
                Localize();
                UpdateCulture();
                BindValidation();

                _countryInput.ShowAsPopup = true;
                _countryInput.IsSearchable = true;

                _languageInput.ShowAsPopup = true;
                _languageInput.Items = ViewModel.GetAvailableLanguages();

                _stateInput.IsSearchable = true;
                _stateInput.ShowAsPopup = true;
            }

        }

        /// <summary>
        /// Each rule is looked up by the enum member's name as a string. No rule is bound to the
        /// state spinner, so the state is never checked here.
        /// </summary>
        private void BindValidation()
        {
            ViewModel.ValidationRules.Get(ValidationRuleType.Username.ToString()).BindToView(_emailInput);
            ViewModel.ValidationRules.Get(ValidationRuleType.Password.ToString()).BindToView(_passwordInput);
            ViewModel.ValidationRules.Get(ValidationRuleType.ConfirmPassword.ToString()).BindToView(_confirmPasswordInput);
            ViewModel.ValidationRules.Get(ValidationRuleType.FirstName.ToString()).BindToView(_firstnameInput);
            ViewModel.ValidationRules.Get(ValidationRuleType.LastName.ToString()).BindToView(_lastNameInput);
            ViewModel.ValidationRules.Get(ValidationRuleType.BusinessName.ToString()).BindToView(_companyInput);
            ViewModel.ValidationRules.Get(ValidationRuleType.Country.ToString()).BindToView(_countryInput);
            ViewModel.ValidationRules.Get(ValidationRuleType.Language.ToString()).BindToView(_languageInput);
        }

        /// <summary>
        /// Country and Language are not copied here. They are written to the view model directly in
        /// OnValueSelected and Localize.
        /// </summary>
        private void BindViews()
        {
            ViewModel.Username = _emailInput.Text;
            ViewModel.Password = _passwordInput.Text;
            ViewModel.ConfirmPassword = _confirmPasswordInput.Text;
            ViewModel.FirstName = _firstnameInput.Text;
            ViewModel.LastName = _lastNameInput.Text;
            ViewModel.BusinessName = _companyInput.Text;
            ViewModel.State = _stateInput.SelectedValue;
        }

        private bool ValidateFields()
        {
            // Must run first, so Validate checks what is on screen rather than stale view model
            // values.
            BindViews();
            var validationResult = ViewModel.Validate(true);

            return validationResult.IsValid;
        }

        /// <summary>
        /// Validation failure returns before the dialog is shown. The dialog cannot be cancelled,
        /// so it blocks the form until the request ends.
        /// </summary>
        private async void Register()
        {
            if (!ValidateFields())
                return;

            if (_progressDialog == null)
                _progressDialog = new ProgressDialog(Context, Resource.Style.AppTheme_Blue_Dialog);

            _progressDialog.SetMessage(Translations.Localization.Loading);
            _progressDialog.SetCancelable(false);
            _progressDialog.Show();

            try
            {
                // When offline, only a short toast is shown and DoRegister is never called.
                if (!ConnectivityHelper.IsConnectedOrConnecting(Context))
                    Toast.MakeText(Context, Translations.Localization.ConnectionRequired, ToastLength.Short).Show();
                else
                {
                    var registerResult = await ViewModel.DoRegister();
                    // On success the host activity is cast to AuthActivity; hosting this fragment
                    // in any other activity makes the cast throw. Any other code shows the
                    // result's localized message as a long toast.
                    if (registerResult.Code == ErrorType.Ok)
                    {
                        ((AuthActivity)Activity).OnRegisterSuccess();
                    }
                    else
                    {
                        Toast.MakeText(Context, registerResult.LocalizedMessage, ToastLength.Long).Show();
                    }
                }
            }
            catch (Exception e)
            {
                // Only a MilanorBuildingException of type NoNetworkConnection gets the offline
                // toast. Every other exception goes to ExceptionHelper.
                if (e is MilanorBuildingException && ((MilanorBuildingException)e).Type == ErrorType.NoNetworkConnection)
                    Toast.MakeText(Context, Translations.Localization.NoConnectionMessage, ToastLength.Short).Show();
                else
                    ExceptionHelper.HandleException(e, ViewModel, Context);
            }

            // Reached after success, a failed result and handled exceptions alike, so the dialog
            // does not stay on screen.
            _progressDialog?.Dismiss();
        }

        public void OnClick(View v)
        {
            // Compares view references, so only the cached button and label instances trigger an
            // action.
            if (v == _registerBtn)
                Register();
            else if (v == _loginLabel)
                ((AuthActivity)Activity).ShowLoginFragment(true);
        }

        /// <summary>
        /// The country is stored before Localize and UpdateCulture, so both use the new value. The
        /// language list is fetched again afterwards.
        /// </summary>
        public void OnValueSelected(CountryType value, View view)
        {
            ViewModel.Country = value;

            Localize();
            UpdateCulture();

            _countryInput.Reload();
            _languageInput.Items = ViewModel.GetAvailableLanguages();

            UpdateStateDropDown(value);
        }

        /// <summary>
        /// Localize also rebuilds the state list from the current country, so changing the language
        /// resets the chosen state to the first entry.
        /// </summary>
        public void OnValueSelected(LanguageType value, View view)
        {
            ViewModel.Language = value;

            Localize();
            UpdateCulture();

            _countryInput.Reload();
            _languageInput.Items = ViewModel.GetAvailableLanguages();
        }

        private void UpdateCulture()
        {
            // Missing language or country falls back to the view model defaults, so a culture is
            // built even before the user chooses either.
            var culture = CultureParser.GetCulture(ViewModel.Language ?? ViewModel.GetDefaultLanguage(),
                ViewModel.Country ?? ViewModel.GetDefaultCountry());

            CultureParser.SetCurrentCultureIfNeeded(culture, Localize);
        }

        /// <summary>
        /// The hints are read from Translations.Localization, so calling this after a culture
        /// change shows the labels in the new language. Country.Value needs GetDefaultCountry to
        /// return a value; a null would throw InvalidOperationException.
        /// </summary>
        private void Localize()
        {
            _languageInput.Hint = Translations.Localization.Language;
            _countryInput.Hint = Translations.Localization.Country;
            _emailLayout.Hint = Translations.Localization.Email;
            _passwordLayout.Hint = Translations.Localization.Password;
            _confirmPasswordLayout.Hint = Translations.Localization.ConfirmPassword;
            _firstnameLayout.Hint = Translations.Localization.FirstName;
            _lastNameLayout.Hint = Translations.Localization.LastName;
            _companyLayout.Hint = Translations.Localization.Company;
            _registerBtn.Text = Translations.Localization.Register;
            _loginLabel.Text = Translations.Localization.AlreadyHaveAnAccount;

            if (ViewModel.Language == null)
                ViewModel.Language = ViewModel.GetDefaultLanguage();

            _languageInput.SelectedValue = ViewModel.Language;

            if (ViewModel.Country == null)
                ViewModel.Country = ViewModel.GetDefaultCountry();

            _countryInput.SelectedValue = ViewModel.Country;
            UpdateStateDropDown(ViewModel.Country.Value);
        }

        /// <summary>
        /// Example: for Canada with a non-empty state list, the spinner shows the Province hint and
        /// preselects the first entry. For a country with no states, the spinner is hidden and its
        /// value set to null, which BindViews then copies into ViewModel.State.
        /// </summary>
        public void UpdateStateDropDown(CountryType countryType)
        {
            var states = CountryRules.GetStatesForCountry(countryType);
            if (states.Any())
            {
                _stateInput.ListItems = states;
                _stateInput.Hint = countryType == CountryType.Canada ? Translations.Localization.Province : Translations.Localization.State;
                _stateInput.Visibility = ViewStates.Visible;
                _stateInput.SelectedValue = states.First().Value;
            }
            else
            {
                _stateInput.ListItems = null;
                _stateInput.Visibility = ViewStates.Gone;
                _stateInput.SelectedValue = null;
            }
        }
    }


    /// <summary>
    /// The constructor taking a Context and an IAttributeSet is the one the Android layout inflater
    /// calls when this view is declared in XML. The other two forward the same way to the enum
    /// drop-down base.
    /// </summary>
    public class CountrySelector : DropDownEnumLabelView<CountryType>
    {
        public CountrySelector(Context context) : base(context)
        {
        }

        public CountrySelector(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CountrySelector(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }
    }

    /// <summary>
    /// Uses the same three constructors as CountrySelector, so it can be inflated from XML or
    /// created in code for language values.
    /// </summary>
    public class LanguageSelector : DropDownEnumLabelView<LanguageType>
    {
        public LanguageSelector(Context context) : base(context)
        {
        }

        public LanguageSelector(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LanguageSelector(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }
    }
}
