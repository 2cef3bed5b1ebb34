/*
 * A form view that shows one Contact's details and photo and writes edits back. Initialize
 * inflates the layout, finds the inputs and sets their localized hints. Assigning Contact or
 * Multimedium fills the fields or the photo immediately, and MapView copies the fields back into
 * that same Contact. Four inputs are public so an activity can attach validation rules, and gender
 * choices come back through OnValueSelected.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Components.Multimedia;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using System;
using Google.Android.Material.TextField;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    public class ContactEditDetailView : FrameLayout, IDropDownHandler<GenderType?>
    {
        private MultimediumView _photoView;
        
        /// <summary>
        /// Public getters let activities bind validation rules to these inputs. The setters are
        /// used only in Initialize.
        /// </summary>
        public EditText FirstNameInput { get; private set; }
        public EditText LastNameInput { get; private set; }
        private EditText _accountNumberInput;
        private EditText _phoneInput;
        public EditText EmailInput { get; private set; }
        private GenderSpinner _genderSpinner;
        public EditText CompanyInput { get; private set; }

        private Contact _contact;
        private Multimedium _multimedium;

        /// <summary>
        /// Setting a contact immediately overwrites every field with its values. Setting null
        /// leaves the fields unchanged.
        /// </summary>
        public Contact Contact
        {
            get => _contact;
            set
            {
                _contact = value;
                LoadContactView();
            }
        }

        public Multimedium Multimedium
        {
            get => _multimedium;
            set
            {
                _multimedium = value;
                LoadMultimediumView();
            }
        }

        /// <summary>
        /// Write-only and forwarded to the photo view, so it works only after Initialize has found
        /// _photoView, which the constructor guarantees.
        /// </summary>
        public WeakReference<IMultimediumHandler> MultimediumHandler { set => _photoView.MultimediumHandler = value; }

        public ContactEditDetailView(Context context) : base(context)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Inflating with this view as root attaches the layout as its child, so the following
            // FindViewById calls search inside it.
            var view = Inflate(this.Context, Resource.Layout.view_edit_contact_detail, this);
            _photoView = view.FindViewById<MultimediumView>(Resource.Id.photoView);
            FirstNameInput = view.FindViewById<EditText>(Resource.Id.firstNameInput);
            LastNameInput = view.FindViewById<EditText>(Resource.Id.lastNameInput);
            _accountNumberInput = view.FindViewById<EditText>(Resource.Id.accountNumberInput);
            _phoneInput = view.FindViewById<EditText>(Resource.Id.phoneInput);
            EmailInput = view.FindViewById<EditText>(Resource.Id.emailInput);
            _genderSpinner = view.FindViewById<GenderSpinner>(Resource.Id.genderSpinner);
            CompanyInput = view.FindViewById<EditText>(Resource.Id.companyInput);
            var editButton = view.FindViewById<TextView>(Resource.Id.editButton);

            var firstInputLayout = view.FindViewById<TextInputLayout>(Resource.Id.firstNameInputLayout);
            var lastInputLayout = view.FindViewById<TextInputLayout>(Resource.Id.lastNameInputLayout);
            var accountLayout = view.FindViewById<TextInputLayout>(Resource.Id.accountNumberInputLayout);
            var phoneLayout = view.FindViewById<TextInputLayout>(Resource.Id.phoneInputLayout);
            var emailLayout = view.FindViewById<TextInputLayout>(Resource.Id.emailInputLayout);
            var companyLayout = view.FindViewById<TextInputLayout>(Resource.Id.companyInputLayout);

            _photoView.IconResource = Resource.Drawable.ic_photo_camera_24dp;
            editButton.Text = Localization.Edit;
            firstInputLayout.Hint = Localization.FirstName;
            lastInputLayout.Hint = Localization.LastName;
            accountLayout.Hint = Localization.AccountNumber;
            phoneLayout.Hint = Localization.Phone;
            emailLayout.Hint = Localization.Email;
            _genderSpinner.Hint = Localization.Gender;
            companyLayout.Hint = Localization.Company;
            // A weak reference, so the spinner does not keep this view alive. Selections arrive
            // through OnValueSelected.
            _genderSpinner.DropDownHandler = new WeakReference<IDropDownHandler<GenderType?>>(this);
        }

        private void LoadContactView()
        {
            if (Contact != null)
            {
                FirstNameInput.Text = Contact.FirstName;
                LastNameInput.Text = Contact.LastName;
                _accountNumberInput.Text = Contact.AccountNumber;
                _phoneInput.Text = Contact.Telephone;
                EmailInput.Text = Contact.Email;
                _genderSpinner.SelectedValue = Contact.Gender;
                // A new contact has no gender yet: the field stays empty.
                _genderSpinner.EditText.Text = Contact.Gender.HasValue ? EnumTranslations.GetTranslation(Contact.Gender.Value) : null;
                CompanyInput.Text = Contact.Company;
            }
        }

        private void LoadMultimediumView()
        {
            // Called on every Multimedium assignment, including null.
            _photoView.SetImage(Multimedium);
        }

        /// <summary>
        /// Writes into the same Contact instance the activity assigned, so the view model sees the
        /// edits without any copy step. A null Contact is skipped.
        /// </summary>
        public void MapView()
        {
            if (Contact != null)
            {
                Contact.FirstName = FirstNameInput.Text;
                Contact.LastName = LastNameInput.Text;
                Contact.AccountNumber = _accountNumberInput.Text;
                Contact.Telephone = _phoneInput.Text;
                Contact.Email = EmailInput.Text;
                Contact.Gender = _genderSpinner.SelectedValue;
                // Only Company turns an empty string into null. The other fields keep "" when
                // cleared.
                Contact.Company = CompanyInput.Text == string.Empty ? null : CompanyInput.Text;
            }
        }

        public void OnValueSelected(GenderType? value, View view)
        {
            // Reads the spinner's SelectedValue rather than the value argument, and updates
            // Contact immediately instead of waiting for MapView.
            Contact.Gender = _genderSpinner.SelectedValue;
            _genderSpinner.EditText.Text = EnumTranslations.GetTranslation(Contact.Gender.Value);
        }
    }
}
