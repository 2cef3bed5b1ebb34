/*
 * Lets the user create a contact for a structure, given either directly or through a building
 * structure. OnCreate reads both ids from the intent, builds the details, address and function
 * panels inside the scroll layout, then starts LoadData. LoadData initialises
 * CreateContactViewModel, fills the panels through LoadView and hides the progress bar. Back maps
 * the inputs, validates them, moves the contact to its structure and saves it. The toolbar item
 * instead marks the contact deleted and closes. OnDestroy tells the handler stored by New either
 * the new contact id or null.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Translations;
using Milanor.Building.App.Model;
using Milanor.Building.App.Droid.Components.Multimedia;
using Milanor.Building.Common.Enums;
using Android.Views;
using Milanor.Building.Common.Extensions;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    /// <summary>
    /// AdjustPan pans the window when the soft keyboard opens rather than resizing it, so the
    /// focused input stays in view.
    /// </summary>
    [Activity(WindowSoftInputMode = global::Android.Views.SoftInput.AdjustPan)]
    public class ContactCreateActivity : AndroidX.AppCompat.App.AppCompatActivity, IMultimediumHandler, AndroidX.AppCompat.Widget.Toolbar.IOnMenuItemClickListener, View.IOnClickListener
    {
        /// <summary>
        /// At least one of the two ids is expected. LoadData prefers _structureId and closes the
        /// screen when neither is set.
        /// </summary>
        private int? _structureId;
        private int? _buildingStructureId;
        private PanelView _detailPanel;
        private PanelView _addressPanel;
        private PanelView _functionPanel;
        private ContactEditDetailView _detailLayout;
        private AddressView _addressView;
        private Button _copyAddressButton;
        private ContactFunctionView _functionView;
        private BackBar _toolbar;
        private ProgressBar _progress;

        /// <summary>
        /// OnCreate reads the extras back under these same keys, so both sides must use the same
        /// strings.
        /// </summary>
        private const string StructureIdParam = "StructureIdParam";
        private const string BuildingStructureIdParam = "BuildingStructureIdParam";
        
        private const int ToolBarMenuCancelId = 0;
        private const int DocumentSelectionRequestCode = 42;

        /// <summary>
        /// Being static, this is shared by every instance, and each call to New replaces it, so
        /// OnDestroy reaches the handler passed most recently. The weak reference does not keep the
        /// handler alive. Once the handler is gone, TryGetTarget yields nothing and the callback is
        /// skipped.
        /// </summary>
        private static WeakReference<IStructureContactEditHandler> ContactHandler { get; set; }
        public CreateContactViewModel ViewModel { get; private set; }


        /// <summary>
        /// Creates a new intent for this activity. Either the structure id or the building structure Id needs to be provided.
        /// </summary>
        public static Intent New(Context context, int? structureId = null, int? buildingStructureId = null, WeakReference<IStructureContactEditHandler> contactHandler = null)
        {
            ContactHandler = contactHandler;
            var result = new Intent(context, typeof(ContactCreateActivity));
            result.PutExtra(StructureIdParam, structureId);
            result.PutExtra(BuildingStructureIdParam, buildingStructureId);
            return result;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // These values pick LoadData's branch. For example, structureId 12 with
            // buildingStructureId 3 initialises from structure 12, and 3 is ignored.
            _structureId = this.Intent.GetNullableIntExtra(StructureIdParam);
            _buildingStructureId = this.Intent.GetNullableIntExtra(BuildingStructureIdParam);

            SetContentView(Resource.Layout.activity_panel_scroll_view);
            var scrollView = FindViewById<LinearLayout>(Resource.Id.panelScrollView);
            // BeforeDescendants together with FocusableInTouchMode lets the container take focus
            // ahead of its children, so no input field is focused when the screen opens.
            scrollView.DescendantFocusability = DescendantFocusability.BeforeDescendants;
            scrollView.FocusableInTouchMode = true;

            _toolbar = FindViewById<BackBar>(Resource.Id.topBackBarView);
            // This item carries the delete label and icon. OnMenuItemClick routes it to Cancel,
            // which discards the new contact after the user confirms.
            _toolbar.AddMenuItem(ToolBarMenuCancelId, string.Format(Localization.DeleteItem, Localization.Contact), Resource.Drawable.ic_delete_black_24dp, visible: true, showAsAction: ShowAsAction.Always);
            _toolbar.SetOnMenuItemClickListener(this);

            _progress = FindViewById<ProgressBar>(Resource.Id.progress);
            // Stays visible until LoadView runs. A failed load finishes the activity instead.
            _progress.Visibility = ViewStates.Visible;

            _detailPanel = new PanelView(this) { Title = Localization.ContactDetails };
            // The detail view is kept in a field so that LoadDetailView and MapView can reach it.
            // The handler is wrapped in a weak reference, so the view does not keep the activity
            // alive.
            _detailPanel.AddView(_detailLayout = new ContactEditDetailView(this)
            {
                MultimediumHandler = new WeakReference<IMultimediumHandler>(this)
            });
            scrollView.AddView(_detailPanel);

            _addressPanel = new PanelView(this) { Title = Localization.Address };
            _addressPanel.AddView(_addressView = new AddressView(this));

            // Starts with the building label. LoadAddressView switches it to the site label once
            // the root structure's type is known.
            _addressPanel.AddView(_copyAddressButton = new Button(this) { Text = Localization.CopyAddressFromBuilding });
            _copyAddressButton.SetTextColor(this.GetColorCompat(Resource.Color.accent));
            _copyAddressButton.SetOnClickListener(this);

            scrollView.AddView(_addressPanel);

            _functionPanel = new PanelView(this) { Title = Localization.Function };
            _functionPanel.AddView(_functionView = new ContactFunctionView(this));
            scrollView.AddView(_functionPanel);

            // LoadData is async void, so OnCreate returns while loading is still running, and the
            // panels stay empty until LoadView.
            LoadData();
        }

        protected override void OnDestroy()
        {
            // IsDeleted != true also holds when Contact is null, in which case a null id is
            // reported through this branch. Only a contact flagged by ConfirmDeleteContact takes
            // the else branch.
            if (ViewModel.Contact?.IsDeleted != true)
                ContactHandler?.TryGetTarget()?.OnStructureContactUpdated(ViewModel.Contact?.Id);
            else ContactHandler?.TryGetTarget()?.OnStructureContactUpdated(null);
            base.OnDestroy();
        }

        public override async void OnBackPressed()
        {
            // Mapping comes first so that validation and saving see what the user typed, not the
            // values loaded at start.
            MapView();

            // On invalid input nothing further happens and the screen stays open.
            if (ViewModel.Validate().IsValid)
            {
                try
                {
                    // The two calls are awaited in sequence, so the structure change completes
                    // before SaveAsync starts.
                    await ViewModel.ChangeLocationStructure(ViewModel.StructureContact.StructureId);
                    await this.ViewModel.SaveAsync();
                }
                catch (Exception e)
                {
                    // Returning here keeps the activity open after a failed move or save, so the
                    // entered data is still on screen for another attempt.
                    ExceptionHelper.HandleException(e, ViewModel, this);
                    return;
                }
                // Leaves only once saving has succeeded.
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
                // The view model is resolved only once, and later calls reuse it.
                if (ViewModel == null) ViewModel = IocConfig.Resolve<CreateContactViewModel>();

                // A structure id takes priority over a building structure id. The throw for the
                // case where neither is set happens inside the try, so it ends in the catch: the
                // error is reported and the activity finishes.
                if (_structureId.HasValue)
                    await ViewModel.InitFromStructure(_structureId.Value);
                else if (_buildingStructureId.HasValue)
                    await ViewModel.InitFromRootStructure(_buildingStructureId.Value);
                else throw new Java.Lang.IllegalArgumentException("Creating a contact requires either a structureId or a buildingStructureId");

                // Runs only after Init completes, so the views are bound to a loaded view model.
                LoadView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
                Finish();
            }
        }

        private void LoadView()
        {
            // The toolbar title and the hiding of the progress bar happen even without a view
            // model.
            if (ViewModel != null)
            {
                LoadDetailView();
                LoadAddressView();
                LoadFunctionView();
            }
            
            if(_toolbar != null) _toolbar.Title = string.Format(Localization.AddItem, Localization.Contact);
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

        private void Cancel()
        {
            // Only Yes reaches ConfirmDeleteContact. No closes the dialog through an empty
            // handler.
            new AlertDialog.Builder(this)
                .SetTitle(Localization.Cancel)
                .SetMessage(Localization.AreYouSure)
                .SetPositiveButton(Localization.Yes, (sender, args) => ConfirmDeleteContact())
                .SetNegativeButton(Localization.No, (sender, args) => { })
                .Show();
        }

        private void ConfirmDeleteContact()
        {
            // Finish bypasses OnBackPressed, so nothing is validated or saved. OnDestroy sees the
            // flag and reports null.
            ViewModel.Contact.IsDeleted = true;
            Finish();
        }

        private void LoadDetailView()
        {
            if (_detailLayout != null)
            {
                _detailLayout.Multimedium = ViewModel.Multimedium;
                _detailLayout.Contact = ViewModel.Contact;
                // Rules are looked up by enum name as a string, such as "FirstName", and attached
                // to the inputs the detail view exposes publicly.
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

                // A root of type Site gets the copy-from-site text. Any other type gets the
                // copy-from-building text.
                _copyAddressButton.Text = ViewModel.RootStructure.Type == StructureType.Site ? 
                    Localization.CopyAddressFromSite : 
                    Localization.CopyAddressFromBuilding;
            }
        }

        private void LoadFunctionView()
        {
            if (_functionView != null)
            {
                ViewModel.ValidationRules.Get(ValidationRuleType.ContactFunctionTitle.ToString()).BindToView(_functionView.TitleView);
                ViewModel.ValidationRules.Get(ValidationRuleType.StructureContactType.ToString()).BindToView(_functionView.TypeView);
                _functionView.StructureContact = ViewModel.StructureContact;
                // The location picker is set up only when the view model allows it. Its id is the
                // root's BuildingStructureId, or SiteStructureId when that is null.
                if (ViewModel.AllowSelectFunctionLocation)
                    _functionView.SetStructure(
                        ViewModel.RootStructure, 
                        ViewModel.RootStructure.BuildingStructureId ?? ViewModel.RootStructure.SiteStructureId,
                        ViewModel.RootStructure.Label,
                        ViewModel.GetAllowedStructureTypesForContactFunctionLocation());
            }
        }

        public async Task OnUpdateMultimedium(PictureData pictureData)
        {
            // The method contains no await, so the returned task is already complete when it
            // returns.
            ViewModel.UpdateImage(pictureData);
            //No need to load image due to pictureData already being processed an loaded in multimedium
        }

        public void OnMultimediumUpdated()
        {
        }

        private async void CopyAddressFromBuilding()
        {
            try
            {
                await ViewModel.CopyAddressFromRootStructure();
                // Reloading the panel pushes the copied address from the view model into the
                // address fields and refreshes the button label.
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
                // Only this id is handled. Any other item returns false, so the toolbar treats it
                // as unhandled.
                case ToolBarMenuCancelId:
                    Cancel();
                    return true;
            }

            return false;
        }

        public void OnClick(View v)
        {
            // Clicks are matched by reference, and only the copy-address button has this listener.
            if (v == _copyAddressButton)
            {
                CopyAddressFromBuilding();
            }
        }
    }
}
