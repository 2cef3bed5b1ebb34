/*
 * Shows a searchable list of buildings, either top-level or inside one site, and turns taps, long
 * presses and the add button into navigation or view-model calls. The optional site id travels in
 * the fragment arguments and is read back in OnCreate. OnCreateView wires the adapter, search
 * view, add button and empty-state placeholder, and every OnResume reloads the view model and
 * pushes its filtered list into the adapter. Selection, add and duplicate actions all go through
 * the same view model, and a duplication reloads the whole list afterwards.
 */
using Android.OS;
using Android.Runtime;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Extensions;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Helpers;
using System.Linq;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Milanor.Building.Common.Enums;
using Google.Android.Material.FloatingActionButton;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.AppCompat.App;
using Android.Content;
using SearchView = AndroidX.AppCompat.Widget.SearchView;

namespace Milanor.Building.App.Droid.Components
{
    public class BuildingsFragment : Fragment, SearchView.IOnQueryTextListener, IBuildingHandler, Components.Buildings.IBuildingEditHandler, View.IOnClickListener, IEmptyStateHandler
    {
        /// <summary>
        /// Null when listing at the top level; otherwise the site whose children are listed and to
        /// which new buildings are added.
        /// </summary>
        private int? _siteStructureId;

        private BuildingsAdapter _adapter;

        private BuildingsViewModel ViewModel { get; set; }

        private SearchView _searchView;

        private FloatingActionButton _fab;

        private EmptyStateView _placeholder;

        private const string SiteStructureIdParam = "SiteStructureIdParam";

        public static BuildingsFragment New(int? siteStructureId = null)
        {
            var arguments = new Bundle();
            // Stored with PutNullableInt so that OnCreate can read it back with GetNullableInt
            // under the same key.
            arguments.PutNullableInt(SiteStructureIdParam, siteStructureId);

            return new BuildingsFragment
            {
                Arguments = arguments,
            };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _siteStructureId = Arguments.GetNullableInt(SiteStructureIdParam);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_building_list, container, false);

            _placeholder = view.FindViewById<EmptyStateView>(Resource.Id.placeholder);
            // Kept hidden until LoadView knows whether the filtered list is empty.
            _placeholder.Visibility = ViewStates.Gone;
            _placeholder.ImageResource = Resource.Drawable.ic_folder;
            // Held weakly so the placeholder does not keep the fragment alive; its primary button
            // comes back as EmptyStateHandlerPrimaryAction.
            _placeholder.EmptyStateHandler = new System.WeakReference<IEmptyStateHandler>(this);

            _searchView = view.FindViewById<SearchView>(Resource.Id.searchview);
            _searchView.QueryHint = Localization.Search;
            _searchView.Iconified = true;
            _searchView.SetOnQueryTextListener(this);

            // The close button and text field are looked up by id inside the search view and
            // recolored to white_grey.
            var closeButton = (AppCompatImageView)_searchView.FindViewById(Resource.Id.search_close_btn);
            closeButton.Alpha = 0.6f;
            closeButton.SetColorFilter(Context.GetColorCompat(Resource.Color.white_grey));
            var closeText = (TextView)_searchView.FindViewById(Resource.Id.search_src_text);
            closeText.SetTextColor(Context.GetColorCompat(Resource.Color.white_grey));
            closeText.SetHintTextColor(Context.GetColorCompat(Resource.Color.white_grey));

            var list = view.FindViewById<RecyclerView>(Resource.Id.list);
            _adapter = new BuildingsAdapter
            {
                Handler = new System.WeakReference<IBuildingHandler>(this),
            };

            list.SetAdapter(_adapter);

            var layoutManager = new LinearLayoutManager(Context);
            list.SetLayoutManager(layoutManager);

            _fab = view.FindViewById<FloatingActionButton>(Resource.Id.fab);
            // Hidden until LoadView confirms CanAddBuilding; nothing in this fragment hides it
            // again once it has been shown.
            _fab.Visibility = ViewStates.Gone;
            _fab.SetOnClickListener(this);

            return view;
        }

        #region Lifecycle Overrides

        public override void OnResume()
        {
            base.OnResume();
            // Reloading on every resume lets changes made in activities started from here show up
            // when the user returns.
            LoadData();
        }

        #endregion

        #region View Handling

        async void LoadData()
        {
            // Exceptions are caught here because an async void method has no caller that could
            // observe them; they go to ExceptionHelper along with the view model and context.
            try
            {
                // Resolved only on the first load and reused on later resumes.
                ViewModel ??= IocConfig.Resolve<BuildingsViewModel>();
                await ViewModel.LoadAsync(_siteStructureId);

                (Activity as Components.BuildingsActivity)?.SetTitle(ViewModel.Title);

                // Runs only after LoadAsync has finished, so the adapter gets the freshly loaded
                // list.
                LoadView();
            }
            catch (System.Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        void LoadView()
        {
            if (_adapter != null)
            {
                _adapter.Buildings = ViewModel.FilteredBuildings;
                _adapter?.NotifyDataSetChanged();
            }

            if (_fab != null && ViewModel.CanAddBuilding)
            {
                _fab.Visibility = ViewStates.Visible;
            }

            if (_placeholder != null)
            {
                // The title and the add-oriented message appear only when the user may add
                // buildings; otherwise the message says that no buildings are assigned.
                _placeholder.TitleText = ViewModel.CanAddBuilding ? Localization.GetStarted : null;
                _placeholder.SetDescription(ViewModel.CanAddBuilding ? Localization.EmptyStateBuildingsMessage : Localization.YouDontHaveAnyBuildingsAssignedToYourAccount, "+");
                // A null list gives null > 0, which is false, so the placeholder shows; with a
                // count of 3 it is hidden.
                _placeholder.Visibility = ViewModel.FilteredBuildings?.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            }

        }

        #endregion

        #region SearchView.IOnQueryTextListener Implementation

        public bool OnQueryTextChange(string text = "")
        {
            // The query is lowercased while it is being typed; submitting passes it through as
            // entered.
            ViewModel.FilterBuildings(text.ToLower());
            // The adapter's Buildings is not reassigned here, only refreshed after the view model
            // re-filters.
            _adapter.NotifyDataSetChanged();

            return true;
        }

        public bool OnQueryTextSubmit(string text)
        {
            ViewModel.FilterBuildings(text);
            _adapter.NotifyDataSetChanged();

            return true;
        }
        #endregion

        #region IBuildingHandler Implementation

        public void OnBuildingSelected(int id)
        {
            // Only the currently filtered list is searched; an id that is not in it does nothing.
            var building = ViewModel.FilteredBuildings.Where(b => b.StructureId == id)?.FirstOrDefault();

            if (building != null)
            {
                // A site opens a nested list of its own children, and any other type opens the
                // detail screen.
                if (building.Type == StructureType.Site)
                {
                    StartActivity(BuildingsActivity.New(Context, id));
                }
                else
                {
                    StartActivity(Components.Buildings.BuildingDetailActivity.New(Context, id));
                }
            }

        }

        public void OnBuildingUpdated(int id) { }

        public async void AddBuilding()
        {
            // Inside a site, the building is created first and then opened for editing; at the top
            // level, a screen opens to create either a building or a site.
            if (_siteStructureId != null)
            {
                try
                {
                    var building = await ViewModel.AddBuildingToSiteAsync(_siteStructureId.Value);
                
                    // The fragment passes itself as the edit handler through a weak reference.
                    StartActivity(Components.Buildings.BuildingEditActivity.New(Context, building.StructureId, new System.WeakReference<Components.Buildings.IBuildingEditHandler>(this)));
                }
                catch (System.Exception e)
                {
                    ExceptionHelper.HandleException(e, ViewModel, Context);
                }
            }
            else
            {
                StartActivity(Components.Buildings.BuildingOrSiteCreateActivity.New(Context));
            }
        }

        #endregion

        #region View.IOnClickListener

        public void OnClick(View v)
        {
            if (v == _fab)
            {
                AddBuilding();
            }
        }

        #endregion

        #region IEmptyStateHandler

        public void EmptyStateHandlerPrimaryAction()
        {
            AddBuilding();
        }

        #endregion

        public void OnBuildingLongSelected(int buildingStructureId)
        {
            // The full Buildings list is searched here, not the filtered one.
            var structure = ViewModel.Buildings.Find(s => s.StructureId == buildingStructureId);
            var dialogPrompt = new AlertDialog.Builder(Context)
                    .SetTitle(string.Format(Localization.DuplicateStructureTitle, structure.Label))
                    .SetMessage(string.Format(Localization.DuplicateStructureMessage, structure.Label))
                    .SetPositiveButton(Localization.Duplicate, async (senderAlert, args) =>
                    {
                        try
                        {
                            // Sites and other structures are copied by separate view-model calls.
                            if (structure.Type == StructureType.Site)
                            {
                                await ViewModel.CopySiteStructure(structure.StructureId);
                            }
                            else
                            {
                                await ViewModel.CopyStructure(structure.StructureId);
                            }
                        }
                        catch (System.Exception e)
                        {
                            ExceptionHelper.HandleException(e, ViewModel, Context);
                        }

                        // The list reloads after a successful copy and also after a failure has
                        // been handled.
                        LoadData();
                    })
                    .SetNegativeButton(Localization.Cancel, (senderAlert, args) => { })
                    .Create();

            dialogPrompt.Show();
        }
    }
}
