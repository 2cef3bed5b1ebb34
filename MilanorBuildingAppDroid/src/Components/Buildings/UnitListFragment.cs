/*
 * Shows units grouped by building in a searchable list, either for one structure or for all
 * buildings. New stores the optional structure id in the fragment arguments, and OnCreate reads it
 * back. OnCreateView wires the empty state and search box and starts the async load. When the load
 * finishes, the view model's FilteredUnits is flattened into header and unit rows for
 * UnitsAdapter. Search text is passed to the view model's filter, and the rows are rebuilt from
 * the result. Each row holder listens to its unit's PropertyChanged to refresh the inspection
 * summary, and row clicks come back through IUnitHandler to open the unit detail screen.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using BumpTech.GlideLib;
using BumpTech.GlideLib.Load.Engines;
using BumpTech.GlideLib.Requests;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;
using Milanor.Building.App.ViewModel.Models.API;
using Milanor.Building.App.ViewModel.Models.Extensions;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using Google.Android.Material.FloatingActionButton;
using SearchView = AndroidX.AppCompat.Widget.SearchView;

namespace Milanor.Building.App.Droid.Components.Buildings {
    public class UnitListFragment : Fragment, SearchView.IOnQueryTextListener, IUnitHandler, IEmptyStateHandler {

        /// <summary>
        /// Bundle key for the structure id. New writes it and OnCreate reads it.
        /// </summary>
        const string StructureIdParam = "SiteStructureIdParam";
        UnitListViewModel ViewModel { get; set; }
        /// <summary>
        /// A null value means no structure was given, which selects the all-buildings mode.
        /// </summary>
        int? _structureId;
        bool _showAllBuildings;
        UnitsAdapter _adapter;
        SearchView _searchView;
        FloatingActionButton _fab;
        EmptyStateView _placeholder;
        SpinningProgressDialog _progressDialog;

        /// <summary>
        /// The id is kept in Arguments rather than a field, so OnCreate can read it even when the
        /// fragment is recreated from its saved arguments.
        /// </summary>
        public static UnitListFragment New(int? structureId = null) {
            var fragment = new UnitListFragment {
                Arguments = new Bundle()
            };
            fragment.Arguments.PutNullableInt(StructureIdParam, structureId);
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            _structureId = Arguments.GetNullableInt(StructureIdParam);
            // Set once here. RefreshInspections uses it to choose between refreshing every unit
            // and refreshing a single building.
            _showAllBuildings = _structureId == null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            var view = inflater.Inflate(Resource.Layout.fragment_units, container, false);

            _placeholder = view.FindViewById<EmptyStateView>(Resource.Id.EmptyState);
            _placeholder.Visibility = ViewStates.Gone;
            _placeholder.ImageResource = Resource.Drawable.buildings_empty_list_illustration;
            // A weak reference lets the empty-state view call back without keeping the fragment
            // reachable.
            _placeholder.EmptyStateHandler = new WeakReference<IEmptyStateHandler>(this);

            _searchView = view.FindViewById<SearchView>(Resource.Id.SearchBox);
            _searchView.QueryHint = Localization.Search;
            // The search box starts collapsed to its icon until the user taps it.
            _searchView.Iconified = true;
            _searchView.SetOnQueryTextListener(this);

            // search_button and search_src_text are the AppCompat SearchView's own child views.
            // They are looked up so the icon and the text field use the primary text colour.
            var toggleSearch = _searchView.FindViewById<AppCompatImageView>(Resource.Id.search_button);
            toggleSearch.Alpha = 0.6f;
            toggleSearch.SetColorFilter(Context.GetColorCompat(Resource.Color.textColorPrimary));

            var searchEditText = _searchView.FindViewById<TextView>(Resource.Id.search_src_text);
            searchEditText.SetTextColor(Context.GetColorCompat(Resource.Color.textColorPrimary));
            searchEditText.SetHintTextColor(Context.GetColorCompat(Resource.Color.textColorPrimary));

            // LoadData runs synchronously until its first await. The adapter is assigned below,
            // and LoadItems only fills the list once _adapter is non-null.
            LoadData();

            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.Items);
            _adapter = new UnitsAdapter { Handler = this };

            recyclerView.SetAdapter(_adapter);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Context));

            return view;
        }

        public override void OnResume() {
            base.OnResume();
            // Runs on every resume, including the first, so inspection info is refreshed after
            // returning from another screen.
            RefreshInspections();
        }

        /// <summary>
        /// An async void method cannot be awaited by its caller, so every failure is caught here
        /// and handed to ExceptionHelper. An already resolved view model is reused. The title is
        /// set only when the host activity is a UnitListActivity.
        /// </summary>
        async void LoadData() {
            try {
                ViewModel = ViewModel ?? IocConfig.Resolve<UnitListViewModel>();
                await ViewModel.LoadAsync(_structureId);
                (Activity as UnitListActivity)?.SetTitle(ViewModel.Title);
                LoadView();
            } catch (Exception ex) {
                ExceptionHelper.HandleException(ex, ViewModel, Context);
            }
        }

        /// <summary>
        /// Flattens the grouped units into one list with a header before each building's units. For
        /// example, building A with two units and building B with one unit gives five rows: header
        /// A, unit, unit, header B, unit. The whole list is replaced and fully redrawn.
        /// </summary>
        void LoadItems() {
            if (_adapter != null) {
                var items = new List<IListItem>();
                foreach (var building in ViewModel.FilteredUnits) {
                    items.Add(new UnitHeader(building.Key));
                    foreach (var unit in building.Value) {
                        items.Add(new UnitItem(unit));
                    }
                }
                _adapter.Items = items;
                _adapter?.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Runs after a successful load. It fills the rows, shows the add button only if the user
        /// may add units, and sets up the empty state.
        /// </summary>
        void LoadView() {
            LoadItems();
            if (_fab != null && ViewModel.CanAddUnit) {
                _fab.Visibility = ViewStates.Visible;
            }
            if (_placeholder != null) {
                // The empty-state title and description depend on whether the user may add units.
                // Without that permission no title is shown.
                _placeholder.TitleText = ViewModel.CanAddUnit
                    ? Localization.GetStarted
                    : null;
                _placeholder.SetDescription(
                    ViewModel.CanAddUnit
                        ? Localization.EmptyStateBuildingsMessage
                        : Localization.YouDontHaveAnyBuildingsAssignedToYourAccount, "+");
                // A null FilteredUnits makes the comparison null > 0, which is false, so the
                // placeholder is shown for both a null and an empty collection.
                _placeholder.Visibility = ViewModel.FilteredUnits?.Count > 0
                    ? ViewStates.Gone
                    : ViewStates.Visible;
            }
        }

        /// <summary>
        /// Lower-cases the text before filtering, while OnQueryTextSubmit passes it unchanged.
        /// Returning true tells the SearchView that the listener handled the query.
        /// </summary>
        public bool OnQueryTextChange(string text = "") {
            ViewModel.FilterUnits(text.ToLower());
            LoadItems();
            return true;
        }

        /// <summary>
        /// Returning true stops the SearchView from running its default submit action.
        /// </summary>
        public bool OnQueryTextSubmit(string text) {
            ViewModel.FilterUnits(text);
            LoadItems();
            return true;
        }

        #region EmptyState

        public void EmptyStateHandlerPrimaryAction() {
        }

        #endregion

        /// <summary>
        /// The all-buildings mode refreshes every unit. Otherwise only the building given at
        /// creation is refreshed.
        /// </summary>
        public void RefreshInspections() {
            if (_showAllBuildings) {
                ViewModel.RefreshInspections();
            } else {
                ViewModel.RefreshInspectionsForBuilding();
            }
        }

        #region IUnitHandler
        public void OpenUnitDetail(IUnit unit) {
            // The detail screen is opened with the unit's StructureId, not with the unit object
            // itself.
            var intent = UnitDetailActivity.New(Context, unit.StructureId);
            StartActivity(intent);
        }
        #endregion

        /// <summary>
        /// Holder for one unit row. It binds the unit's name, address, type, image and latest
        /// inspection. It stays subscribed to that unit's PropertyChanged until it is rebound to
        /// another unit or disposed.
        /// </summary>
        internal class UnitViewHolder : RecyclerView.ViewHolder, View.IOnClickListener {
            AlertDialog _dialog;
            public Context Context { get; }
            public CardView Layout { get; }
            public ImageView Image { get; }
            public ImageView ImageWithPhoto { get; }
            public TextView Name { get; }
            public TextView Address { get; }
            public TextView InspectionType { get; }
            public TextView LastInspectionDate { get; }
            public TextView LastInspectionTime { get; }
            public TextView UnitType { get; }
            public IUnitHandler Handler { get; set; }
            IUnit _unit;

            public IUnit Unit {
                get => _unit;
                // The previous unit's handler is removed first. Otherwise a recycled holder would
                // keep reacting to events from a unit it no longer shows.
                set {
                    if (_unit != null) {
                        _unit.PropertyChanged -= UnitPropertyChanged;
                    }
                    _unit = value;
                    if (_unit != null) {
                        _unit.PropertyChanged += UnitPropertyChanged;
                    }
                    Name.Text = _unit.Name;
                    // With no address info, the address text is cleared so a recycled row does
                    // not show its previous unit's address.
                    if (_unit.AdressInfo != null) {
                        Address.Text = _unit.GetFormattedAddress(false);
                    } else {
                        Address.Text = string.Empty;
                    }
                    // The structure type comes from the unit's contained Structure, so the unit
                    // must implement IContainer<Structure> for this cast to work.
                    UnitType.Text = EnumTranslations.GetTranslation((_unit as IContainer<Structure>).ContainedItem.Type);
                    UpdateImage();
                    UpdateInspectionInfo();
                }
            }

            /// <summary>
            /// Uses the parent building's photo when its multimedium has a file, and the default
            /// icon otherwise. Glide skips both its memory and disk cache, so each bind reads the
            /// local file again.
            /// </summary>
            void UpdateImage() {
                var building = _unit.ParentBuilding;
                if (building.Multimedium != null && building.Multimedium.HasFile) {
                    Image.Visibility = ViewStates.Gone;
                    ImageWithPhoto.Visibility = ViewStates.Visible;
                    ((RequestBuilder)Glide.With(Context)
                        .Load(building.Multimedium.LocalFilePath)
                        .Apply(RequestOptions.SkipMemoryCacheOf(true))
                        .Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.None)))
                        .Into(ImageWithPhoto);
                } else {
                    Image.Visibility = ViewStates.Visible;
                    ImageWithPhoto.Visibility = ViewStates.Gone;
                    Image.SetImageResource(Resource.Drawable.icon_intro);
                }
            }

            /// <summary>
            /// Detaches from the unit's event so the unit does not keep a reference to a disposed
            /// holder.
            /// </summary>
            protected override void Dispose(bool disposing) {
                base.Dispose(disposing);
                if (_unit != null) {
                    _unit.PropertyChanged -= UnitPropertyChanged;
                }
            }

            void UnitPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
                // Only a change to LastCreatedInspection redraws the row. Other property changes
                // show only when the row is bound again.
                if (e.PropertyName == nameof(_unit.LastCreatedInspection)) {
                    UpdateInspectionInfo();
                }
            }

            /// <summary>
            /// A non-empty template label is shown in place of the translated inspection type. A
            /// planned inspection shows its creation date as weekday, month name and two-digit day,
            /// faded to half opacity. Any other status shows the translated status at full opacity.
            /// Both branches read ClientCreatedOn.Value, so a creation time must be present. The
            /// time uses the 24-hour format, for example 14:05.
            /// </summary>
            void UpdateInspectionInfo() {
				if (_unit.LastCreatedInspection is Inspection inspection) {
                    InspectionType.Text = string.IsNullOrEmpty(_unit.LastCreatedInspectionTemplateLabel)
                        ? EnumTranslations.GetTranslation(inspection.Type)
                        : _unit.LastCreatedInspectionTemplateLabel;
                    if (inspection.FlowStatus == InspectionFlowStatus.Planned) {
                        LastInspectionDate.Text = inspection.ClientCreatedOn.Value.ToString("dddd, MMMM dd");
                        LastInspectionDate.SetTextColor(Context.GetColorCompat(Resource.Color.textColorFaded));
                        LastInspectionDate.Alpha = 0.5f;
                    } else {
                        LastInspectionDate.Text = EnumTranslations.GetTranslation(inspection.FlowStatus);
                        LastInspectionDate.SetTextColor(Context.GetColorCompat(Resource.Color.textColorStatus));
                        LastInspectionDate.Alpha = 1;
                    }
                    LastInspectionTime.Text = inspection.ClientCreatedOn.Value.ToString("HH:mm");
                } else {
                    // Without an inspection, all three fields are overwritten so a recycled row
                    // does not keep the previous unit's values.
                    InspectionType.Text = " ";
                    LastInspectionDate.Text = " ";
                    LastInspectionTime.Text = " ";
                }
            }

            /// <summary>
            /// Resolves the row's child views once per holder. Sets the default icon up front and
            /// makes the whole row clickable.
            /// </summary>
            public UnitViewHolder(View view, Context context) : base(view) {
                Context = context;
                Image = view.FindViewById<ImageView>(Resource.Id.UnitImage);
                ImageWithPhoto = view.FindViewById<ImageView>(Resource.Id.UnitImageWithPhoto);
                Name = view.FindViewById<TextView>(Resource.Id.UnitName);
                Address = view.FindViewById<TextView>(Resource.Id.Address);
                InspectionType = view.FindViewById<TextView>(Resource.Id.NameOfLatestInspection);
                LastInspectionDate = view.FindViewById<TextView>(Resource.Id.Date);
                LastInspectionTime = view.FindViewById<TextView>(Resource.Id.Time);
                UnitType = view.FindViewById<TextView>(Resource.Id.UnitType);

                Image.SetImageResource(Resource.Drawable.icon_intro);

                view.SetOnClickListener(this);

            }

            #region IOnClickListener
            public void OnClick(View v) {
                OnUnitSelected();
            }

            public void OnUnitSelected() {
                // Handler is assigned in OnBindViewHolder just after Unit, so it is set before the
                // row can be clicked.
                Handler.OpenUnitDetail(Unit);
            }
            #endregion
        }

        internal class UnitHeaderViewHolder : RecyclerView.ViewHolder {
            public CardView Layout { get; }
            public TextView Title { get; }

            public UnitHeaderViewHolder(View view) : base(view) {
                Layout = view.FindViewById<CardView>(Resource.Id.CardView);
                Title = view.FindViewById<TextView>(Resource.Id.Title);
            }
        }
    }

    /// <summary>
    /// Renders the flattened list, with header rows and unit rows as separate view types.
    /// </summary>
    class UnitsAdapter : RecyclerView.Adapter {

        /// <summary>
        /// The two type values only need to differ from each other and to match between
        /// GetItemViewType and OnCreateViewHolder.
        /// </summary>
        static readonly int TYPE_HEADER = 0;
        static readonly int TYPE_ITEM = 2;

        public List<IListItem> Items { get; set; }
        public IUnitHandler Handler { get; set; }
        public IUnit Unit { get; set; }

        /// <summary>
        /// The holder is chosen by row class. The as-casts rely on GetItemViewType having mapped
        /// this same position to the matching holder type.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) {
			if (Items[position] is UnitItem unitItem) {
                var unitHolder = holder as UnitListFragment.UnitViewHolder;
                var unit = unitItem.Unit;
                unitHolder.Unit = unit;
                unitHolder.Handler = Handler;
            } else if (Items[position] is UnitHeader header) {
                var headerHolder = holder as UnitListFragment.UnitHeaderViewHolder;
                headerHolder.Title.Text = header.Title;
                headerHolder.Title.HideIfEmpty();
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) {
            RecyclerView.ViewHolder viewHolder = null;
            // Only TYPE_ITEM and TYPE_HEADER are ever produced by GetItemViewType, so the null
            // fallthrough is not reached from this adapter.
            if (viewType == TYPE_ITEM) {
                viewHolder = new UnitListFragment.UnitViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_unit, parent, false), parent.Context);
            } else if (viewType == TYPE_HEADER) {
                viewHolder = new UnitListFragment.UnitHeaderViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_unit_header, parent, false));
            }
            return viewHolder;
        }

        public override int GetItemViewType(int position) {
            // Any row that is not a UnitItem, which here means a UnitHeader, is treated as a
            // header.
            return Items[position] is UnitItem
                ? TYPE_ITEM
                : TYPE_HEADER;
        }

        /// <summary>
        /// Before the first load Items is null, so the list shows zero rows.
        /// </summary>
        public override int ItemCount => Items?.Count ?? 0;
    }

    #region IListItem
    public enum ItemType {
        Item,
        Header,
    }

    /// <summary>
    /// Common type for the entries in the flattened row list. The adapter picks a row's layout from
    /// its concrete class.
    /// </summary>
    public interface IListItem {
        ItemType ItemType { get; }
    }

    /// <summary>
    /// Header row that carries a building's grouping key as its title.
    /// </summary>
    public class UnitHeader : IListItem {
        public string Title { get; }
        ItemType IListItem.ItemType => ItemType.Header;

        public UnitHeader(string title) {
            Title = title;
        }
    }

    /// <summary>
    /// Row that wraps one unit for binding in UnitViewHolder.
    /// </summary>
    public class UnitItem : IListItem {
        public IUnit Unit { get; }
        ItemType IListItem.ItemType => ItemType.Item;

        public UnitItem(IUnit unit) {
            Unit = unit;
        }
    }
    #endregion
}
