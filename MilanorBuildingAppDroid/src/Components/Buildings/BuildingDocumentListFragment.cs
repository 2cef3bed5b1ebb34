/*
 * Shows the documents of one building structure as a list and opens the selected document's media.
 * The structure id arrives through fragment arguments set by New. OnCreateView builds the list and
 * the empty-state view, then starts Initialize, which resolves the view model, awaits the
 * documents and pushes them into the adapter. The adapter reports taps back through
 * IDocumentHandler, and the fragment turns each tap into a MultimediumActivity launch using the
 * view model's server URL for the document's media.
 */
using System;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using System.Collections.Generic;
using Android.Views;
using Milanor.Building.App.Model.Table;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Model;
using System.Linq;
using Milanor.Building.App.ViewModel;
using Milanor.Building.App.Droid.Helpers;
using Google.Android.Material.FloatingActionButton;
using Milanor.Building.Common.Translations;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Extensions;
using Milanor.Building.App.Droid.Components.Multimedia;
using Milanor.Building.App.Droid.Extensions;
using Android.App;
using Milanor.Building.Common.Enums;
using Android.Widget;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    public class BuildingDocumentListFragment : AndroidX.Fragment.App.Fragment, View.IOnClickListener, IDocumentHandler, IEmptyStateHandler
    {
        #region Private fields

        int _buildingStructureId;
        BuildingDocumentsViewModel ViewModel { get; set; }

        private BuildingDocumentAdapter _adapter;
        private EmptyListView _emptyView;
        private FloatingActionButton _addButton;

        /// <summary>
        /// Filled by LoadData and read by LoadView; it stays null until the first load completes.
        /// </summary>
        IEnumerable<BuildingDocumentDetails> _documents;

        #endregion

        #region Private constants

        const string BuildingStructureId = "BuildingStructureId";

        #endregion

        #region Lifecycle methods

        public static BuildingDocumentListFragment New(int buildingStructureId)
        {
            var arguments = new Bundle();
            arguments.PutInt(BuildingStructureId, buildingStructureId);

            return new BuildingDocumentListFragment
            {
                Arguments = arguments
            };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Arguments is expected to have been set by New; the id is kept for every later load.
            _buildingStructureId = Arguments.GetInt(BuildingStructureId);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = inflater.Inflate(Resource.Layout.generic_recyclerFragment, container, false);

            var listView = layout.FindViewById<RecyclerView>(Resource.Id.list);
            listView.SetLayoutManager(new LinearLayoutManager(Context));
            listView.AddItemDecoration(new DividerItemDecoration(Context, DividerItemDecoration.Vertical));
            // The weak reference lets the adapter call back into this fragment without keeping it
            // alive.
            listView.SetAdapter(_adapter = new BuildingDocumentAdapter { Handler = new(this) });

            _addButton = layout.FindViewById<FloatingActionButton>(Resource.Id.fab);
            _addButton.SetOnClickListener(this);

            _emptyView = layout.FindViewById<EmptyListView>(Resource.Id.emptyListView);
            _emptyView.SetImageResource(Resource.Drawable.ic_round_collections_bookmark_64, Resource.Color.primary);
            // The list-empty text is formatted with two line breaks as its argument.
            _emptyView.SetText(string.Format(Localization.DocumentListEmptyText, "\n\n"), string.Format(Localization.AddItem, Localization.Document));
            _emptyView.EmptyStateHandler = new WeakReference<IEmptyStateHandler>(this);

            Initialize();

            return layout;
        }

        /// <summary>
        /// Because this is async void, failures cannot reach a caller. Any exception from loading
        /// or binding is reported through ExceptionHelper, and the hosting activity is closed.
        /// </summary>
        async void Initialize()
        {
            try
            {
                await LoadData();
                LoadView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
                (Activity as Activity)?.Finish();
            }
        }

        async System.Threading.Tasks.Task LoadData()
        {
            // The view model is resolved once and reused on later loads.
            if (ViewModel == null) ViewModel = IocConfig.Resolve<BuildingDocumentsViewModel>();
            _documents = await ViewModel.GetDocuments(_buildingStructureId);
        }

        void LoadView()
        {
            if (ViewModel != null && _adapter != null)
            {
                // The adapter gets a new list built from the documents, and NotifyDataSetChanged
                // redraws every row because no finer change is known.
                _adapter.BuildingDocuments = _documents.ToList();
                _adapter.NotifyDataSetChanged();
                // The empty view shows only when no document was returned; for example, three
                // documents hide it.
                _emptyView.Visibility = _documents.Any() ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        #endregion

        #region IDocumentHandler methods

        public void OnDocumentSelected(BuildingDocumentDetails document)
        {
            // The document label becomes the caption of the media screen, and the fourth argument
            // is left null.
            StartActivity(MultimediumActivity.New(Context, ViewModel.GetServerUrlForMultimedium(document.Multimedium), document.Multimedium.Type, null, document.Label));
        }

        #endregion

        #region IEmptyStateHandler methods

        public void EmptyStateHandlerPrimaryAction()
        {
        }

        #endregion

        #region IOnClickListener methods

        public void OnClick(View v)
        {
            // Only the floating add button is wired to this listener, and it routes to
            // EmptyStateHandlerPrimaryAction, the method that the empty view's handler interface
            // exposes.
            if (v == _addButton)
            {
                EmptyStateHandlerPrimaryAction();
            }
        }
        #endregion
    }
}
