/*
 * Shows the contacts linked to one building structure as a searchable list, grouped by letter,
 * with an add button and an empty state. The structure id travels in the fragment arguments and is
 * read in OnCreate. OnCreateView builds the views and calls LoadData, which resolves the view
 * model, initializes it with that id and hands over to LoadView to fill the adapter. The search
 * text is kept in _searchQuery, saved with the instance state and reapplied on each load. Row
 * taps, the add button and the empty-state action open other activities, and those activities
 * report back through OnStructureContactUpdated to trigger a reload.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.StructureContact;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using Google.Android.Material.FloatingActionButton;

namespace Milanor.Building.App.Droid.Components.Buildings {
    internal class BuildingContactListFragment : AndroidX.Fragment.App.Fragment, IContactHandler, IStructureContactEditHandler, View.IOnClickListener, IEmptyStateHandler, SearchView.IOnQueryTextListener {
        private int _buildingStructureId;
        private string _searchQuery;
        private SearchView _searchView;
        private ContactsViewModel ViewModel { get; set; }
        private ContactsAdapter _adapter;
        private FloatingActionButton _addButton;
        private EmptyListView _emptyView;

        /// <summary>
        /// Bundle keys: the first is set by New and read in OnCreate, the second is written in
        /// OnSaveInstanceState and read back in OnCreateView.
        /// </summary>
        private const string BuildingStructureIdParam = "BuildingStructureIdParam";
        private const string SearchQueryParam = "SearchQueryParam";

        /// <summary>
        /// Create an empty fragment
        /// </summary>
        /// <param name="buildingStructureId">The structure id to link</param>
        public static BuildingContactListFragment New(int buildingStructureId) {
            // The id goes into Arguments rather than a field so it is still there when the system
            // recreates the fragment.
            Bundle bundle = new Bundle();
            bundle.PutInt(BuildingStructureIdParam, buildingStructureId);
            return new BuildingContactListFragment {
                Arguments = bundle
            };
        }

        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            _buildingStructureId = Arguments.GetInt(BuildingStructureIdParam);
        }

        public override void OnSaveInstanceState(Bundle outState) {
            base.OnSaveInstanceState(outState);
            outState.PutString(SearchQueryParam, _searchQuery);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState) {
            // On a first creation savedInstanceState is null, so the query stays null and LoadView
            // applies no filter; after recreation the saved text is restored before the list is
            // loaded.
            _searchQuery = savedInstanceState?.GetString("SearchQueryParam");

            View view = inflater.Inflate(Resource.Layout.ContactListView, container, false);

            _searchView = view.FindViewById<SearchView>(Resource.Id.search_view);
            _searchView.QueryHint = Localization.Search;
            _searchView.SetOnQueryTextListener(this);

            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.list);
            // The adapter, and through it every row, holds this fragment only through a weak
            // reference.
            _adapter = new ContactsAdapter {
                Handler = new WeakReference<IContactHandler>(this),
            };
            recyclerView.SetAdapter(_adapter);
            var fastScrollView = view.FindViewById<FastScrollView>(Resource.Id.fast_scroll_view);
            fastScrollView.BubbleColor = Context.GetColorCompat(Resource.Color.primary);
            fastScrollView.BubbleTextColor = Context.GetColorCompat(Resource.Color.background);
            fastScrollView.SetRecyclerView(recyclerView);

            _addButton = view.FindViewById<FloatingActionButton>(Resource.Id.fab);
            // Hidden until LoadView knows from the view model whether contacts may be edited.
            _addButton.Visibility = ViewStates.Gone;
            _addButton.SetOnClickListener(this);

            _emptyView = view.FindViewById<EmptyListView>(Resource.Id.empty_view);
            _emptyView.SetImageResource(Resource.Drawable.ic_person_outline_24dp, Resource.Color.primary);
            // Whatever placeholder ContactListEmptyText holds receives two line breaks.
            _emptyView.SetText(
                string.Format(Localization.ContactListEmptyText, "\n\n"),
                string.Format(Localization.AddItem, Localization.Contact)
            );
            _emptyView.EmptyStateHandler = new WeakReference<IEmptyStateHandler>(this);

            LoadData();

            return view;
        }

        private async void LoadData() {
            try {
                // The view model is resolved only once per fragment instance; later reloads reuse
                // it and just call Init again with the same structure id.
                if (ViewModel == null) ViewModel = IocConfig.Resolve<ContactsViewModel>();

                ViewModel.Init(_buildingStructureId);

                LoadView();
            } catch (Exception ex) {
                ExceptionHelper.HandleException(ex, ViewModel, Context);
                Activity?.Finish();
            }
        }

        private void LoadView() {
            if (_searchView != null) {
                // Passing false writes the restored text into the field without submitting it.
                _searchView.SetQuery(_searchQuery, false);
            }

            if (_adapter != null && ViewModel != null) {
                // Emptiness is judged on the unfiltered contacts, so a search with no hits shows
                // an empty list but not the empty-state view.
                _emptyView.Visibility = ViewModel.Contacts.Any() ? ViewStates.Gone : ViewStates.Visible;

                // A null, empty or whitespace query shows all contacts; otherwise the view model
                // filters them by the current search text.
                _adapter.SetContactGroups(string.IsNullOrWhiteSpace(_searchView?.Query)
                    ? ViewModel.Contacts
                    : ViewModel.GetFilteredContacts(_searchView.Query));
                _adapter.NotifyDataSetChanged();
            }

            if (_addButton != null && ViewModel != null) {
                _addButton.Visibility = ViewModel.CanEditContacts ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public void OnContactSelected(int? contactId) {
            // Rows without an id are ignored. The structure id fills two parameters of
            // ContactLinkActivity.New, and this fragment is handed over weakly so the activity can
            // call OnStructureContactUpdated.
            if (contactId != null)
                StartActivity(ContactLinkActivity.New(
                    Context, contactId.Value,
                    _buildingStructureId, _buildingStructureId,
                    new WeakReference<IStructureContactEditHandler>(this))
                );
        }

        public void OnStructureContactUpdated(int? id) {
            // Reloads everything after a linked contact changed; the current search query is
            // reapplied by LoadView.
            LoadData();
        }

        private void AddContact() {
            // Null is passed as the second argument of ContactCreateActivity.New; the weak handle
            // to this fragment lets that activity call OnStructureContactUpdated.
            StartActivity(ContactCreateActivity.New(Context, null, _buildingStructureId, 
                new WeakReference<IStructureContactEditHandler>(this)));
        }

        public void OnClick(View v) {
            if (v == _addButton) {
                AddContact();
            }
        }

        public void EmptyStateHandlerPrimaryAction() {
            AddContact();
        }

        public bool OnQueryTextChange(string newText) {
            // Stored first so the text is saved even before the view model has loaded.
            _searchQuery = newText;

            // Unlike LoadView, filtering here always goes through GetFilteredContacts, empty text
            // included; before any contacts exist the adapter is left unchanged.
            if (ViewModel?.Contacts != null) {
                _adapter.SetContactGroups(ViewModel.GetFilteredContacts(newText));
                _adapter.NotifyDataSetChanged();
            }

            return true;
        }

        public bool OnQueryTextSubmit(string query) {
            // Filtering already happens as the text changes, so a submit does nothing more;
            // returning true tells SearchView the listener handled it.
            return true;
        }
    }
}
