/*
 * Lets the user edit an existing contact, identified together with its building structure by the
 * ints passed to New. OnCreate builds the details and address panels, with the copy-address button
 * hidden, then starts LoadData. LoadData initialises EditContactViewModel and fills the panels.
 * Edits are saved on back after validation, and again in OnDestroy unless the contact was marked
 * deleted. The toolbar item deletes the contact when the view model allows it, and otherwise
 * explains why it cannot. The static weak handler set by New receives the contact id after a save,
 * or null after a deletion.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Components.Multimedia;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Translations;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using AndroidX.AppCompat.App;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    [Activity(WindowSoftInputMode = global::Android.Views.SoftInput.AdjustPan)]
    public class ContactEditActivity : AndroidX.AppCompat.App.AppCompatActivity, IMultimediumHandler, AndroidX.AppCompat.Widget.Toolbar.IOnMenuItemClickListener, View.IOnClickListener
    {
        /// <summary>
        /// Both ids are -1 when their extra is absent, and LoadData passes them to Init as they
        /// are.
        /// </summary>
        private int _contactId;
        private int _buildingStructureId;
        private PanelView _detailPanel;
        private PanelView _addressPanel;
        private ContactEditDetailView _detailLayout;
        private AddressView _addressView;
        private Button _copyAddressButton;
        private BackBar _toolbar;
        private ProgressBar _progress;

        private const string ContactIdParam = "ContactIdParam";
        private const string BuildingStructureIdParam = "BuildingStructureIdParam";

        private const int ToolBarMenuDeleteId = 0;

        private EditContactViewModel ViewModel { get; set; }
        /// <summary>
        /// Shared by all instances: the most recent call to New decides which handler OnDestroy
        /// notifies.
        /// </summary>
        private static WeakReference<IStructureContactEditHandler> ContactHandler { get; set; }

        public static Intent New(Context context, int buildingStructureId, int contactId, WeakReference<IStructureContactEditHandler> contactHandler = null)
        {
            ContactHandler = contactHandler;
            var result = new Intent(context, typeof(ContactEditActivity));
            // Written as plain int extras. OnCreate reads them back under the same keys, with -1
            // as the default.
            result.PutExtra(ContactIdParam, contactId);
            result.PutExtra(BuildingStructureIdParam, buildingStructureId);
            return result;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _contactId = this.Intent.GetIntExtra(ContactIdParam, -1);
            _buildingStructureId = this.Intent.GetIntExtra(BuildingStructureIdParam, -1);

            SetContentView(Resource.Layout.activity_panel_scroll_view);
            var scrollView = FindViewById<LinearLayout>(Resource.Id.panelScrollView);
            scrollView.DescendantFocusability = DescendantFocusability.BeforeDescendants;
            scrollView.FocusableInTouchMode = true;

            _toolbar = FindViewById<BackBar>(Resource.Id.topBackBarView);
            _toolbar.AddMenuItem(ToolBarMenuDeleteId, string.Format(Localization.DeleteItem, Localization.Contact), Resource.Drawable.ic_delete_24dp, visible: true, showAsAction: ShowAsAction.Always);
            _toolbar.SetOnMenuItemClickListener(this);

            _progress = FindViewById<ProgressBar>(Resource.Id.progress);
            _progress.Visibility = ViewStates.Visible;

            _detailPanel = new PanelView(this) { Title = Localization.ContactDetails };
            _detailPanel.AddView(_detailLayout = new ContactEditDetailView(this) {
                MultimediumHandler = new WeakReference<IMultimediumHandler>(this)
            });
            scrollView.AddView(_detailPanel);

            _addressPanel = new PanelView(this) { Title = Localization.Address };
            _addressPanel.AddView(_addressView = new AddressView(this));
            // Hidden until LoadAddressView asks the view model whether copying is allowed.
            _addressPanel.AddView(_copyAddressButton = new Button(this) { Text = Localization.CopyAddressFromBuilding, Visibility = ViewStates.Gone });
            _copyAddressButton.SetTextColor(this.GetColorCompat(Resource.Color.accent));
            _copyAddressButton.SetOnClickListener(this);
            scrollView.AddView(_addressPanel);

            // LoadData is async void, so the panels are filled only after Init completes, some
            // time after OnCreate returns.
            LoadData();
        }

        protected override async void OnDestroy()
        {
            // base.OnDestroy runs first and the method is async void, so the save and the handler
            // call complete after the activity has been torn down.
            base.OnDestroy();

            // == false sends a null Contact to the else branch, where null is reported. A deleted
            // contact also reports null and is not saved.
            if (ViewModel.Contact?.IsDeleted == false)
            {
                MapView();
                // Mapping before saving keeps the typed values even when the activity ends without
                // back. The id is reported only after Save completes.
                await ViewModel.Save();

				ContactHandler?.TryGetTarget()?.OnStructureContactUpdated(ViewModel.Contact?.Id);
			}
            else ContactHandler?.TryGetTarget()?.OnStructureContactUpdated(null);
        }

        public override async void OnBackPressed()
        {
            MapView();

            // Invalid input keeps the screen open. A valid, not-deleted contact is saved here and
            // then again in OnDestroy once back closes the activity.
            if (ViewModel.Validate().IsValid)
            {
                await ViewModel.Save();
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Loads data and configures the view accordingly afterwards.
        /// </summary>
        private async void LoadData()
        {
            try
            {
                if (ViewModel == null) ViewModel = IocConfig.Resolve<EditContactViewModel>();
                // Init takes the building structure id first and the contact id second. Any
                // failure is reported and the screen closes.
                await ViewModel.Init(_buildingStructureId, _contactId);
                LoadView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e,ViewModel, this);
                Finish();
            }
        }

        private void LoadView()
        {
            if (ViewModel != null)
            {
                LoadDetailView();
                LoadAddressView();
            }

            if (_toolbar != null) _toolbar.Title = string.Format(Localization.EditItem, Localization.Contact);
            if (_progress != null) _progress.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// This method maps all view values back into the view model.
        /// This might be wise in cases where the user presses back and the save operation fails
        /// </summary>
        private void MapView()
        {
            _detailLayout.MapView();
            _addressView.MapView();
        }

        private async void Delete()
        {
            // CanContactBeDeleted chooses between a Yes/No confirmation and an information dialog
            // that has only OK.
            if (ViewModel.CanContactBeDeleted)
            {
                new AlertDialog.Builder(this)
                .SetTitle(Localization.DeleteContact)
                .SetMessage(Localization.AreYouSure)
                .SetPositiveButton(Localization.Yes, (sender, args) => ConfirmDeleteContact())
                .SetNegativeButton(Localization.No, (sender, args) => { })
                .Show();
            }
            else
            {
                // The explanation is fetched from the view model only when deletion is refused.
                // The null listener lets OK simply close the dialog.
                string message = await ViewModel.GetContactDeleteErrorInfo();

                new AlertDialog.Builder(this)
                    .SetTitle(Localization.DeleteContact)
                    .SetMessage(message)
                    .SetPositiveButton(Localization.OK, (IDialogInterfaceOnClickListener) null)
                    .Show();
            }
        }

        private void ConfirmDeleteContact()
        {
            // The flag is set before Finish, so OnDestroy skips the save and reports null to the
            // handler.
            ViewModel.Contact.IsDeleted = true;
            ViewModel.Delete();
            Finish();
        }

        private void LoadDetailView()
        {
            if (_detailLayout != null)
            {
                _detailLayout.Multimedium = ViewModel.Multimedium;
                _detailLayout.Contact = ViewModel.Contact;
                ViewModel.ValidationRules.Get(ValidationRuleType.FirstName.ToString()).BindToView(_detailLayout.FirstNameInput);
                ViewModel.ValidationRules.Get(ValidationRuleType.LastName.ToString()).BindToView(_detailLayout.LastNameInput);
                ViewModel.ValidationRules.Get(ValidationRuleType.Email.ToString()).BindToView(_detailLayout.EmailInput);
                ViewModel.ValidationRules.Get(ValidationRuleType.Company.ToString()).BindToView(_detailLayout.CompanyInput);
            }
        }

        private void LoadAddressView()
        {
            if (_addressView != null)
            {
                _addressView.Address = ViewModel.Contact.Address;
                // The label is chosen from ViewModel.Structure.Type: Site gives the copy-from-site
                // text, and any other type gives the copy-from-building text.
                _copyAddressButton.Text = ViewModel.Structure.Type == StructureType.Site ? 
                    Localization.CopyAddressFromSite : 
                    Localization.CopyAddressFromBuilding;
                // Visibility is recomputed on every reload, including after a copy.
                _copyAddressButton.Visibility = ViewModel.AllowCopyAddressFromBuilding() ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public async Task OnUpdateMultimedium(PictureData pictureData)
        {
            // The image is stored first, and the detail view then shows the view model's updated
            // Multimedium.
            await ViewModel.UpdateImage(pictureData);
            if (_detailLayout != null) _detailLayout.Multimedium = ViewModel?.Multimedium;
        }

        public async void OnMultimediumUpdated()
        {
            // Reloads the image from the view model instead of taking one from the caller, then
            // redisplays it.
            await ViewModel.LoadImage();
            if (_detailLayout != null) _detailLayout.Multimedium = ViewModel.Multimedium;
        }

        private async void CopyAddressFromBuilding()
        {
            try
            {
                await ViewModel.CopyAddressFromBuilding();
                // Pushes the copied address into the fields and rechecks the button's label and
                // visibility.
                LoadAddressView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
            }
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Only this id is handled. Other items return false and stay unhandled here.
                case ToolBarMenuDeleteId:
                    Delete();
                    return true;
            }

            return false;
        }

        public void OnClick(View v)
        {
            // Clicks are matched by reference against the copy-address button.
            if (v == _copyAddressButton)
            {
                CopyAddressFromBuilding();
            }
        }
    }
}
