/*
 * Shows one contact in relation to a building structure, in three panels: contact details, the
 * contact's functions, and its documents. New stores an optional edit handler in a static property
 * and puts the three ids into the intent. OnCreate reads them, builds the panels and calls
 * LoadData, which awaits InitData and then runs LoadView to fill every panel from the view model.
 * CanEditContacts decides whether the favourite item, the edit icon, the add-function button and
 * tappable function rows are offered. The function dialog and the edit screen call back through
 * the handler interfaces, and each callback reloads only the part it affects.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Milanor.Building.App.Droid.Components.Multimedia;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    /// <summary>
    /// Because ScreenSize and Orientation are listed here, rotation does not recreate the activity,
    /// so the loaded view model and panels survive it.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, WindowSoftInputMode = Android.Views.SoftInput.AdjustPan)]
    public class ContactLinkActivity : AppCompatActivity, AndroidX.AppCompat.Widget.Toolbar.IOnMenuItemClickListener, View.IOnClickListener, IContactFunctionHandler, IStructureContactEditHandler, IDocumentHandler
    {
        private int _contactId;
        private int _structureId;
        private int _buildingStructureId;
        /// <summary>
        /// This is static, so it outlives any single activity instance. New sets it before the
        /// intent is sent, and OnDestroy notifies it and then clears it. Calling New again replaces
        /// any earlier handler.
        /// </summary>
        private static WeakReference<IStructureContactEditHandler> ContactHandler { get; set; }

        private PanelView _detailPanel;
        private PanelView _functionsPanel;
        private PanelView _documentsPanel;
        private ContactDetailView _detailLayout;
        private ContactFunctionListView _functionListView;
        private ContactDocumentListView _documentListView;
        private TitleView _editDetailView;
        
        private ButtonRowView _addFunctionButton;
        private ButtonRowView _addDocumentButton;

        private BackBar _toolbar;
        private ProgressBar _progress;

        private const string ContactIdParam = "ContactIdParam";
        private const string StructureIdParam = "StructureIdParam";
        private const string BuildingStructureIdParam = "BuildingStructureIdParam";
        private const int ToolBarMenuDeleteId = 0;
        private const int ToolBarMenuFavoriteId = 1;
        /// <summary>
        /// Request code for the PDF picker started from OnClick. OnActivityResult reacts only to
        /// this code combined with an OK result.
        /// </summary>
        private const int DocumentSelectionRequestCode = 42;

        public LinkContactViewModel ViewModel { get; private set; }

        public static Intent New(Context context, int contactId, int structureId, int buildingStructureId, WeakReference<IStructureContactEditHandler> contactHandler = null)
        {
            ContactHandler = contactHandler;
            var intent = new Intent(context, typeof(ContactLinkActivity));
            intent.PutExtra(ContactIdParam, contactId);
            intent.PutExtra(StructureIdParam, structureId);
            intent.PutExtra(BuildingStructureIdParam, buildingStructureId);
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A missing extra reads as -1. These ids feed the view model and the dialogs and
            // screens opened later.
            _contactId = Intent.GetIntExtra(ContactIdParam, -1);
            _structureId = Intent.GetIntExtra(StructureIdParam, -1);
            _buildingStructureId = Intent.GetIntExtra(BuildingStructureIdParam, -1);

            SetContentView(Resource.Layout.activity_contactlink);

            var layout = FindViewById<LinearLayout>(Resource.Id.Layout);
            // Lets the root layout take focus before its children when the screen opens.
            layout.DescendantFocusability = DescendantFocusability.BeforeDescendants;
            layout.FocusableInTouchMode = true;

            _toolbar = FindViewById<BackBar>(Resource.Id.Toolbar);
            // Registered with id 1, the value of ToolBarMenuFavoriteId, so that LoadToolbarView
            // and OnMenuItemClick can find this item.
            _toolbar.AddMenuItem(1, null, Resource.Drawable.ic_actionbar_favoriteoutline, ShowAsAction.Always, true);
            _toolbar.SetOnMenuItemClickListener(this);

            _progress = FindViewById<ProgressBar>(Resource.Id.Progress);
            // The spinner stays up until LoadView finishes, whether or not loading succeeded.
            _progress.Visibility = ViewStates.Visible;

            layout.AddView(_detailPanel = new PanelView(this) { Title = Localization.ContactInfo });
            _detailPanel.AddView(_detailLayout = new ContactDetailView(this));
            // The panel's title view is also an entry point for editing. Its icon stays hidden
            // until LoadDetailView knows whether editing is allowed.
            _editDetailView = _detailPanel.TitleView;
            _editDetailView.ActionIcon.Visibility = ViewStates.Gone;
            _editDetailView.ActionIcon.IconResource = Resource.Drawable.ic_action_edit;
            _editDetailView.ActionIcon.SetColorResource(Resource.Color.muted);
            _editDetailView.ActionIcon.SetOnClickListener(this);
            _editDetailView.SetOnClickListener(this);
            _detailLayout.SetOnClickListener(this);

            layout.AddView(_functionsPanel = new PanelView(this) { Title = Localization.Functions });
            _functionsPanel.AddView(_functionListView = new ContactFunctionListView(this) { NestedScrollingEnabled = false });
            // Hidden at first. LoadFunctionsView shows it when CanEditContacts is true.
            _functionsPanel.AddView(_addFunctionButton = new ButtonRowView(this) { Text = string.Format(Localization.AddItem, Localization.Function), IconResource = Resource.Drawable.ic_plus, Visibility = ViewStates.Gone });
            _addFunctionButton.SetOnClickListener(this);

            // Hidden until LoadDocumentsView finds at least one document.
            layout.AddView(_documentsPanel = new PanelView(this) { Title = Localization.Documents, Visibility = ViewStates.Gone });
            _documentsPanel.AddView(_documentListView = new ContactDocumentListView(this) { DocumentHandler = new WeakReference<IDocumentHandler>(this) });
            _documentsPanel.AddView(_addDocumentButton = new ButtonRowView(this) { Text = Localization.AddDocument, IconResource = Resource.Drawable.ic_plus, Visibility = ViewStates.Gone });
            _addDocumentButton.SetOnClickListener(this);

            LoadData();
        }

        protected override void OnDestroy()
        {
            // Reports the current contact id back to the screen that opened this one, then clears
            // the static reference.
            ContactHandler?.TryGetTarget()?.OnStructureContactUpdated(ViewModel.Contact?.Id);
            ContactHandler = null;
            base.OnDestroy();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
            // The picked file's URI is only shown in a toast. Other request codes and cancelled
            // picks are ignored.
            if (requestCode == DocumentSelectionRequestCode && resultCode == Result.Ok)
            {
                var uri = data.Data;
                Toast.MakeText(this, uri.ToString(), ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// This is async void so OnCreate can start it without waiting. LoadView runs only after
        /// InitData has finished or failed.
        /// </summary>
        private async void LoadData()
        {
            await InitData();
            LoadView();
        }

        /// <summary>
        /// Resolves the view model on the first call and reuses it on later calls, such as the one
        /// from OnStructureContactUpdated. Any exception goes to ExceptionHelper, and the activity
        /// is then finished.
        /// </summary>
        private async Task InitData()
        {
            try
            {
                if (ViewModel == null)
                    ViewModel = IocConfig.Resolve<LinkContactViewModel>();

                // Init receives the building structure id, not _structureId. _structureId is only
                // passed on to ContactFunctionDialog.
                await ViewModel.Init(_contactId, _buildingStructureId);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
                Finish();
            }
        }

        /// <summary>
        /// The progress bar is hidden even when ViewModel is null.
        /// </summary>
        private void LoadView()
        {
            if (ViewModel != null)
            {
                LoadToolbarView();
                LoadDetailView();
                LoadFunctionsView();
                LoadDocumentsView();
            }
            if (_progress != null)
                _progress.Visibility = ViewStates.Gone;
        }

        private void LoadToolbarView()
        {
            if (_toolbar != null && ViewModel != null)
            {
                _toolbar.Title = ViewModel.Title;
                _toolbar.Subtitle = ViewModel.Contact.FullName();

                var favoriteMenuItem = _toolbar.Menu.FindItem(ToolBarMenuFavoriteId);
                // Shows the filled icon when the contact is a favourite and the outline icon
                // otherwise. The item is visible only to users who can edit contacts.
                favoriteMenuItem?.SetIcon(ViewModel.Contact.Favorite ? Resource.Drawable.ic_actionbar_favorite : Resource.Drawable.ic_actionbar_favoriteoutline);
                favoriteMenuItem?.SetVisible(ViewModel.CanEditContacts);
                favoriteMenuItem?.Icon.SetTint((int)this.GetColorCompat(Resource.Color.muted));
            }
        }

        private void LoadDetailView()
        {
            if (_detailLayout != null && ViewModel != null)
            {
                _detailLayout.Multimedium = ViewModel.Multimedium;
                _detailLayout.Contact = ViewModel.Contact;
                _detailLayout.Clickable = ViewModel.CanEditContacts;
                _editDetailView.Clickable = ViewModel.CanEditContacts;
                _editDetailView.ActionIcon.Visibility = ViewModel.CanEditContacts ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        private void LoadFunctionsView()
        {
            if (_functionListView != null && ViewModel != null)
            {
                // If Localization.Functions is "Functions" and the building label is "B1", the
                // title becomes "Functions - B1". With no label, it stays "Functions".
                var title = Localization.Functions ?? "";
                if (!string.IsNullOrEmpty(ViewModel.Building?.Label))
                    title = $"{title} - {ViewModel.Building?.Label}";
                _functionsPanel.Title = title;
                // Without edit rights the handler is null, which makes each function row
                // unclickable and hides its arrow in ContactFunctionViewHolder.
                _functionListView.ContactFunctionHandler = ViewModel.CanEditContacts ? new WeakReference<IContactFunctionHandler>(this) : null;
                _functionListView.DisplayLast = ViewModel.CanEditContacts;
                _functionListView.Functions = ViewModel.Functions;
                _addFunctionButton.Visibility = ViewModel.CanEditContacts ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        private void LoadDocumentsView()
        {
            if (_documentListView != null && ViewModel != null)
            {
                _documentsPanel.Visibility = ViewModel.Documents.Any() ? ViewStates.Visible : ViewStates.Gone;
                _documentListView.ContactDocuments = ViewModel.Documents;
            }
        }

        /// <summary>
        /// A null id comes from the add button. This activity is passed as the dialog's handler.
        /// </summary>
        public void OnFunctionSelected(int? structureContactId)
        {
            ContactFunctionDialog.New(null, structureContactId, _contactId, _structureId, new WeakReference<IContactFunctionHandler>(this)).Show(SupportFragmentManager, "dialog");
        }

        /// <summary>
        /// Reloads only the function list and leaves the detail and document panels as they are.
        /// </summary>
        public async void OnFunctionUpdated()
        {
            try
            {
                await ViewModel.ReloadFunctions();
                LoadFunctionsView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
            }
        }

        /// <summary>
        /// A non-null id re-runs InitData and refreshes the detail panel only. A null id closes
        /// this screen.
        /// </summary>
        public async void OnStructureContactUpdated(int? id)
        {
            if (id != null)
            {
                await InitData();
                LoadDetailView();
            }
            else
            {
                Finish();
            }
        }

        public void OnDocumentSelected(ContactDocument document)
        {
            StartActivity(MultimediumActivity.New(this, ViewModel.GetServerUrlForMultimedium(document.Multimedium), document.Multimedium.Type, document.Filename, document.Label));
        }

        /// <summary>
        /// Flips the current Favorite flag through the view model, then redraws the toolbar so the
        /// icon matches the new state.
        /// </summary>
        async void FavoriteContact()
        {
            if (ViewModel?.Contact != null)
            {
                try
                {
                    await ViewModel.MarkContactAsFavorite(!ViewModel.Contact.Favorite);
                    LoadToolbarView();
                }
                catch (Exception e)
                {
                    ExceptionHelper.HandleException(e, ViewModel, this);
                }
            }
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            // Only the favourite item is handled here. Returning false for any other item leaves
            // it unhandled by this listener.
            switch (item.ItemId)
            {
                case ToolBarMenuFavoriteId:
                    FavoriteContact();
                    return true;
            }
            return false;
        }

        public void OnClick(View v)
        {
            if (v == _detailLayout || v == _editDetailView || v == _editDetailView.ActionIcon)
            {
                // Edit taps do nothing without edit rights. With them, this activity is passed as
                // the edit screen's handler, so OnStructureContactUpdated runs when that screen
                // reports back.
                if (ViewModel.CanEditContacts)
                    StartActivity(ContactEditActivity.New(this, _buildingStructureId, ViewModel.Contact.Id.Value, new WeakReference<IStructureContactEditHandler>(this)));
            }
            else if (v == _addFunctionButton)
            {
                OnFunctionSelected(null);
            }else if (v == _addDocumentButton)
            {
                // Opens a system picker limited to PDF files. The result arrives in
                // OnActivityResult under DocumentSelectionRequestCode.
                var intent = new Android.Content.Intent();
                intent.SetType("application/pdf");
                intent.SetAction(Android.Content.Intent.ActionGetContent);
                StartActivityForResult(Android.Content.Intent.CreateChooser(intent, "Choose a file"), DocumentSelectionRequestCode);
            }
        }
    }
}
