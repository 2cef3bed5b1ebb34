/*
 * Lists the contacts linked to one structure and lets the user open, create or link them.
 * LoadDataAsync must run first: it stores the structure id, resolves the view model once, loads it
 * and hands its list to the adapter. The add button opens a spinner that chooses between creating
 * a new contact and linking an existing one. Activities and dialogs call back through weak
 * references, and their update callbacks reload the list. Tapping a row opens the contact editor
 * in edit mode; otherwise it offers mail and call actions.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.View.Menu;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    public class StructureContactListView : FrameLayout, View.IOnClickListener, IStructureContactInfoHandler, IStructureContactEditHandler, IDropDownHandler<ContactCreationType>, IListItemHandler<Contact>, IContactFunctionHandler
    {
        private RecyclerView _rv;
        private DividerListItemDecoration _rvDecoration;
        private StructureContactsAdapter _adapter;
        private ButtonRowView _addButton;
        private ItemSpinner<ContactCreationType> _contactSourceSpinner;

        /// <summary>
        /// Null until LoadDataAsync runs. A reload without it fails and closes the activity.
        /// </summary>
        private int? _structureId;
        private bool _isEditable;

        private StructureContactListViewModel _viewModel;

        /// <summary>
        /// Besides the adapter flag, this shows the add button only when editable and tells the
        /// divider decoration whether to draw after the last row. The adapter's own flag starts as
        /// true until this is set.
        /// </summary>
        public bool IsEditable
        {
            get => _isEditable;
            set
            {
                _isEditable = value;
                _adapter.IsEditable = value;
                _addButton.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                _rvDecoration.SetDisplayLast(value);
            }
        }
        public bool DisplayLast
        {
            set => _rvDecoration.SetDisplayLast(value);
        }
        /// <summary>
        /// Zero when the loaded list is null.
        /// </summary>
        public int BuildingContactCount => _viewModel.StructureContacts?.Count ?? 0;


        public StructureContactListView(Context context)
            : base(context)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Passing this as root attaches the inflated layout to this FrameLayout, so the
            // returned view is not needed.
            _ = Inflate(Context, Resource.Layout.list_structure_contact_list, this);

            _rv = FindViewById<RecyclerView>(Resource.Id.list_structure_contact_list_recycler_view);
            // Row ids come from each StructureContact id, as GetItemId shows. The weak reference
            // keeps rows from holding this view alive.
            _adapter = new StructureContactsAdapter { Handler = new WeakReference<IStructureContactInfoHandler>(this), HasStableIds = true };
            _rv.SetAdapter(_adapter);
            var layoutManager = new AnimatedLayoutManager(Context, LinearLayoutManager.Vertical, 1);
            _rv.SetLayoutManager(layoutManager);

            // Kept in a field so IsEditable and DisplayLast can switch the divider after the last
            // item.
            _rv.AddItemDecoration(_rvDecoration = new DividerListItemDecoration(Context, layoutManager.Orientation, true));

            _addButton = FindViewById<ButtonRowView>(Resource.Id.list_structure_contact_add_button);
            // Stays hidden until IsEditable is set to true.
            _addButton.Visibility = ViewStates.Gone;
            _addButton.Text = string.Format(Localization.AddItem, Localization.Contact);
            _addButton.IconResource = Resource.Drawable.ic_add;
            // The spinner sits inside the button. OnClick opens it with PerformClick, and the
            // chosen value comes back through OnValueSelected.
            _addButton.AddView(_contactSourceSpinner = new EnumSpinner<ContactCreationType>(Context));
            _contactSourceSpinner.DropDownHandler = new WeakReference<IDropDownHandler<ContactCreationType>>(this);
            _addButton.SetCustomPadding(Resources.PaddingLarge(), Resources.PaddingLarge(), Resources.PaddingSmall(), Resources.PaddingSmall());
            _addButton.SetOnClickListener(this);
        }
        public async Task LoadDataAsync(int structureId)
        {
            _structureId = structureId;
            await ReloadDataAsync();
        }

        /// <summary>
        /// Any failure, including a missing structure id, is passed to ExceptionHelper, and then
        /// the hosting activity is finished if one is found.
        /// </summary>
        private async Task ReloadDataAsync()
        {
            try
            {
                // Resolved on the first load and reused by every later reload.
                _viewModel ??= ViewModel.IocConfig.Resolve<StructureContactListViewModel>();

                if (!_structureId.HasValue)
                {
                    throw new Exception("Failed to load Contact list: StructureId is not yet set.");
                }

                await _viewModel.LoadAsync(_structureId.Value);

                LoadView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, Context);
                this.Activity()?.Finish();
            }
        }

        /// <summary>
        /// Replaces the adapter's list with the view model's list and rebinds all rows.
        /// </summary>
        private void LoadView()
        {
            if (_adapter != null)
            {
                _adapter.StructureContacts = _viewModel.StructureContacts;
                _adapter.NotifyDataSetChanged();
            }
        }

        public void OnClick(View v)
        {
            if (v == _addButton)
            {
                _contactSourceSpinner.PerformClick();
            }
        }

        /// <summary>
        /// Does nothing unless the list is editable. The building structure id is used when
        /// present, with the site structure id as the fallback. This view is passed as the edit
        /// handler so OnStructureContactUpdated can reload afterwards.
        /// </summary>
        public void OnStructureContactSelected(int? structureContactId, int contactId)
        {
            if(_isEditable)
                Context.StartActivity(ContactLinkActivity.New(Context, contactId, _viewModel.Structure.Id.Value, _viewModel.Structure.BuildingStructureId ?? _viewModel.Structure.SiteStructureId.Value, new WeakReference<IStructureContactEditHandler>(this)));
        }

        /// <summary>
        /// The dialog needs a FragmentActivity context; with any other context nothing is shown.
        /// The dialog lists the available contacts, can be searched, closes on selection and
        /// reports the pick to OnItemSelect.
        /// </summary>
        private void LinkContact()
        {
            if (Context is FragmentActivity fragmentActivity)
            {
                new ListViewPopupDialog<Contact>(_viewModel.AvailableContacts, new WeakReference<IListItemHandler<Contact>>(this)).SetIsSearchable(true).SetDismissOnSelect(true).Show(fragmentActivity.SupportFragmentManager, "dialog");
            }
        }

        /// <summary>
        /// Started without awaiting; errors are handled inside ReloadDataAsync.
        /// </summary>
        public void OnStructureContactUpdated(int? id)
        {
            _ = ReloadDataAsync();
        }

        /// <summary>
        /// Any other enum value is ignored. The create activity gets the current structure id,
        /// which may still be null.
        /// </summary>
        public void OnValueSelected(ContactCreationType value, View view)
        {
            if(value == ContactCreationType.New)
                Context.StartActivity(ContactCreateActivity.New(Context, _structureId, null, new WeakReference<IStructureContactEditHandler>(this)));
            else if(value == ContactCreationType.Link)
                LinkContact();
        }

        /// <summary>
        /// Opens the function dialog for the picked contact with the contact's id and the current
        /// structure id. The dialog answers through OnFunctionSelected and OnFunctionUpdated.
        /// </summary>
        public void OnItemSelect(Contact contact)
        {
            string name = contact.FullName();
            int structureContactId = contact.Id.Value;
            int? structureId = _structureId;
            var handler = new WeakReference<IContactFunctionHandler>(this);
            ContactFunctionDialog.New(name, null, structureContactId, structureId, handler).Show(this.Activity().SupportFragmentManager, "dialog");
        }


        /// <summary>
        /// Selecting a function takes no action here; only OnFunctionUpdated reloads.
        /// </summary>
        public void OnFunctionSelected(int? structureContactId)
        {
        }

        public void OnFunctionUpdated()
        {
            _ = ReloadDataAsync();
        }
    }



    /// <summary>
    /// Each row is a FullStructureContact pairing a contact with its structure link. GetItemId
    /// returns the link's id, so every bound row needs a StructureContact whose Id has a value.
    /// </summary>
    internal class StructureContactsAdapter : RecyclerView.Adapter
    {
        public WeakReference<IStructureContactInfoHandler> Handler { get; set; }
        /// <summary>
        /// Replaced as a whole by LoadView; ItemCount treats null as empty.
        /// </summary>
        public List<FullStructureContact> StructureContacts { get; set; }

        public bool IsEditable { get; set; } = true;

        /// <summary>
        /// IsEditable is applied before SetContact because SetContact reads it to decide whether
        /// the row is clickable.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            StructureContactViewHolder contactHolder = (StructureContactViewHolder)holder;
            FullStructureContact contact = StructureContacts[position];

            contactHolder.IsEditable = IsEditable;
            contactHolder.SetContact(contact.Contact);
            contactHolder.SetStructureContact(contact.StructureContact);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_structure_contact_item, parent, false);
            StructureContactViewHolder holder = new StructureContactViewHolder(itemView) { Handler = this.Handler };
            return holder;
        }

        public override int ItemCount => StructureContacts?.Count ?? 0;
        public override long GetItemId(int position)
        {
            return StructureContacts[position].StructureContact.Id.Value;
        }
    }

    internal class StructureContactViewHolder : RecyclerView.ViewHolder, View.IOnClickListener, PopupMenu.IOnMenuItemClickListener
    {
        /// <summary>
        /// Ids for the popup menu items; they only need to differ from each other.
        /// </summary>
        private const int ContactEmailId = 1;
        private const int ContactCallId = 0;
        private bool _isEditable;
        public TextView Name { get; }
        public TextView Function { get; }
        public ViewGroup PhoneLayout { get; }
        public ViewGroup EmailLayout { get; }
        public TextView Phone { get; }
        public TextView Email { get; }
        public ImageView Arrow { get; }
        private Milanor.Building.App.Model.Table.StructureContact _structureContact;

        /// <summary>
        /// Invisible rather than Gone keeps the row layout the same in both modes.
        /// </summary>
        public bool IsEditable
        {
            get => _isEditable; set
            {
                _isEditable = value;
                Arrow.Visibility = value ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        public WeakReference<IStructureContactInfoHandler> Handler { get; set; }


        public StructureContactViewHolder(View view) : base(view)
        {
            Name = view.FindViewById<TextView>(Resource.Id.list_structure_contact_item_name_text_view);
            Function = view.FindViewById<TextView>(Resource.Id.list_structure_contact_item_function_text_view);
            PhoneLayout = view.FindViewById<ViewGroup>(Resource.Id.list_structure_contact_item_phone_layout);
            EmailLayout = view.FindViewById<ViewGroup>(Resource.Id.list_structure_contact_item_email_layout);
            Phone = view.FindViewById<TextView>(Resource.Id.list_structure_contact_item_phone_text_view);
            Email = view.FindViewById<TextView>(Resource.Id.list_structure_contact_item_email_text_view);
            Arrow = view.FindViewById<ImageView>(Resource.Id.item_arrow_image_view);
            ItemView.SetOnClickListener(this);
        }

        public void SetContact(Contact contact)
        {
            Name.Text = contact.FullName();
            Phone.Text = contact.Telephone;
            Email.Text = contact.Email;

            PhoneLayout.Visibility = string.IsNullOrWhiteSpace(Phone.Text) ? ViewStates.Gone : ViewStates.Visible;
            EmailLayout.Visibility = string.IsNullOrWhiteSpace(Email.Text) ? ViewStates.Gone : ViewStates.Visible;

            // A row stays clickable when it is editable or has a phone number or email to offer. A
            // read-only row with neither ignores taps.
            ItemView.Clickable = _isEditable || !string.IsNullOrWhiteSpace(Phone.Text) || !string.IsNullOrWhiteSpace(Email.Text);
        }

        public void SetStructureContact(Milanor.Building.App.Model.Table.StructureContact structureContact)
        {
            _structureContact = structureContact;

            Function.Text = structureContact.GetTypeOrFunction();
            Function.HideIfEmpty();
        }

        /// <summary>
        /// In edit mode the click goes to the weakly held handler. Otherwise a popup offers mail
        /// and/or call, depending on which fields are non-empty. Showing it through MenuPopupHelper
        /// with SetForceShowIcon displays the item icons.
        /// </summary>
        public void OnClick(View v)
        {
            if (IsEditable)
            {
                Handler?.TryGetTarget()?.OnStructureContactSelected(_structureContact.Id, _structureContact.ContactId);
            }
            else
            {
                PopupMenu popup = new PopupMenu(v.Context, v);
                if (!string.IsNullOrEmpty(Email.Text))
                {
                    popup.Menu.Add(0, ContactEmailId, 0, Localization.MailContact)
                        .SetIcon(Resource.Drawable.ic_email);
                }

                if (!string.IsNullOrEmpty(Phone.Text))
                {
                    popup.Menu.Add(0, ContactCallId, 0, Localization.CallContact)
                        .SetIcon(Resource.Drawable.ic_phone);
                }

                popup.SetOnMenuItemClickListener(this);

                var helper = new MenuPopupHelper(v.Context, (AndroidX.AppCompat.View.Menu.MenuBuilder)popup.Menu, v);
                helper.SetForceShowIcon(true);
                helper.Show();
            }
        }

        /// <summary>
        /// A mailto: URI with ACTION_SENDTO targets mail apps, and ACTION_DIAL opens the dialer
        /// with the number filled in without placing the call. Both go through a chooser with an
        /// empty title. True marks the item as handled; any other id returns false.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            if (item.ItemId == ContactEmailId)
            {
                Intent emailIntent = new Intent(Intent.ActionSendto, Android.Net.Uri.FromParts("mailto", Email.Text, null));
                this.ItemView.Context.StartActivity(Intent.CreateChooser(emailIntent, ""));
                return true;
            }
            else if (item.ItemId == ContactCallId)
            {
                Intent callIntent = new Intent(Intent.ActionDial, Android.Net.Uri.FromParts("tel", Phone.Text, null));
                this.ItemView.Context.StartActivity(Intent.CreateChooser(callIntent, ""));
                return true;
            }
            return false;
        }


    }
}
