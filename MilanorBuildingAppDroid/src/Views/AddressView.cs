/*
 * Edits a postal address held in an Address model through street, number, extension, mailbox, zip,
 * city, country and state inputs. Assigning Address fills the inputs at once. Edits flow back into
 * the model only when MapView is called, so callers must call it before reading the model. Country
 * picks arrive through OnValueSelected, which writes Address.Country directly, refills or hides
 * the state spinner from CountryRules, and moves the state row with UpdateLayout. LoadView depends
 * on Initialize, which every constructor runs, having looked up the inputs.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Milanor.Common.Enums;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common.Rules;
using Milanor.Building.Common.Translations;
using Google.Android.Material.TextField;
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.Droid.Views
{
    public class AddressView : FrameLayout, IDropDownHandler<CountryType>
    {
        private TableLayout _layout;
        private EditText _streetInput;
        private EditText _nrInput;
        private EditText _extInput;
        private EditText _mailboxInput;
        private EditText _cityInput;
        private EditText _zipcodeInput;
        private CountrySpinner _countryInput;
        private StateSpinner _stateInput;

        private Address _address;
        /// <summary>
        /// Setting reloads every input from the new model; the model itself changes again only
        /// through MapView and country picks.
        /// </summary>
        public Address Address
        {
            get => _address;
            set
            {
                _address = value;
                
                LoadView();
            }
        }

        public AddressView(Context context) : base(context)
        {
            Initialize();
        }

        public AddressView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public AddressView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public AddressView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        private void Initialize()
        {
            Inflate(Context, Resource.Layout.view_address, this);
            _layout = FindViewById<TableLayout>(Resource.Id.address_layout);
            _streetInput = FindViewById<EditText>(Resource.Id.address_street_input);
            _nrInput = FindViewById<EditText>(Resource.Id.address_number_input);
            _extInput = FindViewById<EditText>(Resource.Id.address_number_ext_input);
            _mailboxInput = FindViewById<EditText>(Resource.Id.address_mailbox_input);
            _zipcodeInput = FindViewById<EditText>(Resource.Id.address_zip_input);
            _cityInput = FindViewById<EditText>(Resource.Id.address_city_input);
            _countryInput = FindViewById<CountrySpinner>(Resource.Id.address_country_input);
            _stateInput = FindViewById<StateSpinner>(Resource.Id.address_state_input);
            var streetLabel = FindViewById<TextInputLayout>(Resource.Id.address_street_layout);
            var nrLabel = FindViewById<TextInputLayout>(Resource.Id.address_number_layout);
            var extLabel = FindViewById<TextInputLayout>(Resource.Id.address_number_ext_layout);
            var mailboxLabel = FindViewById<TextInputLayout>(Resource.Id.address_mailbox_layout);
            var zipcodeLabel = FindViewById<TextInputLayout>(Resource.Id.address_zip_layout);
            var cityLabel = FindViewById<TextInputLayout>(Resource.Id.address_city_layout);
            streetLabel.Hint = Localization.Street;
            nrLabel.Hint = Localization.Nr;
            extLabel.Hint = Localization.Ext;
            mailboxLabel.Hint = Localization.Mailbox;
            zipcodeLabel.Hint = Localization.Zipcode;
            cityLabel.Hint = Localization.City;
            _countryInput.Hint = Localization.Country;
            _stateInput.Hint = Localization.State;
            _stateInput.Visibility = ViewStates.Gone;
            // Registers this view as the country spinner's drop-down handler, held weakly so the
            // spinner does not keep the view alive; the interface is implemented by the
            // OnValueSelected overloads below.
            _countryInput.DropDownHandler = new WeakReference<IDropDownHandler<CountryType>>(this);
            _countryInput.IsSearchable = true;
            _countryInput.ShowAsPopup = true;
            _stateInput.IsSearchable = true;
            _stateInput.ShowAsPopup = true;
        }
        /// <summary>
        /// Maps the contents of the view into the underlying model.
        /// </summary>
        public void MapView()
        {
            if(Address != null)
            {
                Address.Street = _streetInput.Text;
                // Keeps only letters, digits, spaces and hyphens. The leading integer is the house
                // number; what follows it, such as the "a" of "12a", goes in front of the extension.
                var nr = new Regex("[^a-zA-Z0-9 -]").Replace(_nrInput.Text ?? string.Empty, "");
                // Worked cases: "12a" matches "12", giving HouseNumber 12 and suffix "a"; "-5"
                // parses as -5 because the filter keeps hyphens; "abc" has no leading digits, so
                // HouseNumber is null and all of "abc" becomes the suffix.
                var number = Regex.Match(nr, @"^\s*-?\d+");
                // If the digits overflow int, TryParse fails, HouseNumber is null and the next
                // step keeps the whole filtered text as the suffix.
                Address.HouseNumber = number.Success && int.TryParse(number.Value, out var houseNumber) ? houseNumber : new int?();
                // number.Length includes any matched leading spaces and minus sign, so the
                // substring starts right after the digits; "12 bis" leaves " bis", trimmed to
                // "bis".
                var suffix = (Address.HouseNumber.HasValue ? nr.Substring(number.Length) : nr).Trim();
                // The suffix is joined to the extension input with no separator: suffix "a" and
                // extension "1" give "a1", and an empty suffix leaves the extension input as it
                // is.
                Address.HouseNumberExtension = suffix.Length > 0 ? suffix + _extInput.Text : _extInput.Text;
                Address.ZipCode = _zipcodeInput.Text;
                Address.MailBox = _mailboxInput.Text;
                Address.City = _cityInput.Text;
                // Country is overwritten only when one is selected, whereas State below is always
                // assigned and becomes null when the state spinner has no selection.
                if (_countryInput.SelectedValue != null)
                    Address.Country = (CountryType)_countryInput.SelectedValue;
                Address.State = _stateInput.SelectedValue;
            }
        }
        /// <summary>
        /// Sets contents of the view based on the given underlying model.
        /// </summary>
        private void LoadView()
        {
            if (_layout != null)
            {
                _streetInput.Text = Address.Street;
                _nrInput.Text = Address.HouseNumber != null ? Address.HouseNumber.ToString() : string.Empty;
                _extInput.Text = Address.HouseNumberExtension != null ? Address.HouseNumberExtension : string.Empty;
                _mailboxInput.Text = Address.MailBox;
                _zipcodeInput.Text = Address.ZipCode;
                _cityInput.Text = Address.City;
                _countryInput.SelectedValue = Address.Country;
                //we must set these, because the value change handlers are not triggered on pref values
                OnValueSelected(Address.Country, null);
                // This must come after OnValueSelected, which preselects the country's first state
                // and would otherwise replace the stored one.
                _stateInput.SelectedValue = Address.State;
            }
        }

        /// <summary>
        /// Internationally, the province/state comes after the city and zipcode, unlike BE where it's before the city/zipcode.
        /// This method simply changes the position of the state label/value in the address view.
        /// </summary>
        private void UpdateLayout()
        {
            var row = FindViewById<TableRow>(Resource.Id.address_state_row);
            // The row is detached first because a view that already has a parent cannot be added
            // again.
            _layout.RemoveView(row);
            // Index 0 puts the state row first in the table for BE, NL, DE and CA; any other
            // country puts it second, after the first remaining row.
            int position = (Address.Country == CountryType.BE || Address.Country == CountryType.NL || Address.Country == CountryType.DE || Address.Country == CountryType.CA) ? 0 : 1;
            _layout.AddView(row, position);
        }

        public void OnValueSelected(CountryType? country)
        {
            if (country != null && Address != null)
            {
                // Written before UpdateLayout runs, because UpdateLayout reads Address.Country to
                // choose the row position.
                Address.Country = country.Value;

                var states = CountryRules.GetStatesForCountry(country.Value);
                if (states.Any())
                {
                    _stateInput.ListItems = states;
                    _stateInput.Hint = country == CountryType.CA ? Localization.Province : Localization.State;
                    _stateInput.Visibility = ViewStates.Visible;
                    // Preselects the first listed state, so the row never appears with an empty
                    // selection right after a country pick.
                    _stateInput.SelectedValue = states.First().Value;
                }
                else
                {
                    _stateInput.ListItems = null;
                    _stateInput.Visibility = ViewStates.Gone;
                    _stateInput.SelectedValue = null;
                }
                UpdateLayout();
            }
        }
        /// <summary>
        /// Drop-down callback form: the view argument is ignored and the country is passed on to
        /// the nullable overload.
        /// </summary>
        public void OnValueSelected(CountryType country, View view)
        {
            OnValueSelected(country);
        }
    }
    public class CountrySpinner : DropDownEnumLabelView<CountryType>
    {
        public CountrySpinner(Context context) : base(context)
        {
        }

        public CountrySpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CountrySpinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }
    }

    public class StateSpinner : DropDownEnumLabelView<StateType>
    {
        public StateSpinner(Context context) : base(context)
        {
        }

        public StateSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public StateSpinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }
    }
}
