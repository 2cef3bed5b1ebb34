/*
 * Edits the checkpoints of one structure, optionally for a given inspection, either as a dialog or
 * inside StructureCheckPointsEditActivity. The ids travel in the fragment's Arguments bundle and
 * are read back in OnCreate. GetView builds the list, a placeholder and a progress bar, then
 * starts LoadData, which loads the view model and calls LoadView to fill the list. The list view
 * reports mandatory and visible toggles back through the IStructureCheckPointHandler methods,
 * which pass them on to the view model. When the fragment pauses it tells its optional handler
 * that the structure was updated.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;
using Milanor.Building.App.ViewModel.Building;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using Android.Graphics;
using AndroidX.Fragment.App;
using Android.Content.Res;
using Android.Widget;
using View = Android.Views.View;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Model;

namespace Milanor.Building.App.Droid.Components.Structures
{
    public class StructureCheckPointsEditDialogFragment : DefaultDialogFragment, IStructureCheckPointHandler
    {
        private EmptyStateView _placeholder;

        private ProgressBar _progress;

        private StructureCheckPointsListView _structureCheckPointsView;

        private int _structureId;
        private int? _inspectionId;

        private const string StructureIdParam = "StructureIdParam";
        private const string InspectionIdParam = "InspectionIdParam";
        /// <summary>
        /// Optional and held weakly; it lives only on this instance and is not part of Arguments.
        /// </summary>
        public WeakReference<IStructureHandler> Handler { get; private set; }

        public override string PositiveText => Localization.Done;
        private EditStructureCheckPointsViewModel ViewModel { get; set; }

        /// <summary>
        /// The ids go into Arguments, so OnCreate can read them back; a null inspection id is
        /// stored as a nullable int.
        /// </summary>
        public static StructureCheckPointsEditDialogFragment New(int structureId, int? inspectionId = null, WeakReference<IStructureHandler> handler = null)
        {
            var args = new Bundle();
            args.PutInt(StructureIdParam, structureId);
            args.PutNullableInt(InspectionIdParam, inspectionId);

            return new StructureCheckPointsEditDialogFragment()
            {
                Arguments = args,
                Handler = handler
            };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _structureId = Arguments.GetInt(StructureIdParam);
            _inspectionId = Arguments.GetNullableInt(InspectionIdParam);

            SetTitle(Localization.Checkpoints);
        }

        /// <summary>
        /// Runs on every pause, not only when edits were made, so the handler is notified even if
        /// nothing changed.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            Handler?.TryGetTarget()?.OnStructureUpdated(_structureId);
        }

        /// <summary>
        /// Builds the body content for the DefaultDialogFragment and starts loading straight away;
        /// the progress bar stays visible until LoadView finishes.
        /// </summary>
        public override View GetView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container = null)
        {
            var layout = inflater.Inflate(Resource.Layout.placeholder_list, container, false);
            layout.Background = null;

            _progress = layout.FindViewById<ProgressBar>(Resource.Id.progress);
            _progress.Visibility = Android.Views.ViewStates.Visible;

            var content = layout.FindViewById<Android.Views.ViewGroup>(Resource.Id.content);
            // Turns off the Changing animation, so the content does not animate its size when the
            // placeholder or the list changes.
            content.LayoutTransition.DisableTransitionType(Android.Animation.LayoutTransitionType.Changing);
            content.SetPadding(0, 0, 0, 0);

            content.AddView(_structureCheckPointsView = new StructureCheckPointsListView(Context) { StructureCheckPointHandler = new WeakReference<IStructureCheckPointHandler>(this) });
            _structureCheckPointsView.SetBackgroundResource(Resource.Color.background);
            _structureCheckPointsView.Elevation = Resources.GetDimensionPixelSize(Resource.Dimension.dimen_item_full_elevation);

            content.AddView(_placeholder = new EmptyStateView(Context) { Description = Localization.NoStructureCheckpoints, TextColorResource = Resource.Color.faded_text, Visibility = Android.Views.ViewStates.Gone });

            LoadData();

            return layout;
        }

        /// <summary>
        /// Async void: exceptions are caught here and passed to ExceptionHelper, so nothing reaches
        /// the caller. The view model is resolved only once, so later loads reuse it.
        /// </summary>
        private async void LoadData()
        {
            try
            {
                ViewModel ??= IocConfig.Resolve<EditStructureCheckPointsViewModel>();

                await ViewModel.Load(_structureId, _inspectionId);

                LoadView();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, ViewModel, Context);
            }
        }

        /// <summary>
        /// The subtitle is set only when the host is a StructureElementsEditActivity that has a
        /// toolbar. The list is awaited before the placeholder and progress bar are updated, so the
        /// spinner stays until the list is filled. The placeholder is shown only when there are no
        /// groups.
        /// </summary>
        private async void LoadView()
        {
            if (Activity is StructureElementsEditActivity activity && activity.ToolBar != null)
            {
                activity.ToolBar.Subtitle = ViewModel.Title;
            }

            if (_structureCheckPointsView != null)
            {
                await _structureCheckPointsView.SetStructureCheckPoints(ViewModel.GroupedStructureCheckPoints);
            }

            if (_placeholder != null)
            {
                _placeholder.Visibility = ViewModel.GroupedStructureCheckPoints.Any() ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
            }

            if (_progress != null) _progress.Visibility = Android.Views.ViewStates.Gone;
        }

        /// <summary>
        /// Called by the checkpoint list view; because it is async void, failures are handled here
        /// and not passed on to the caller.
        /// </summary>
        public async void SetMandatory(bool mandatory, EditStructureCheckpointItem item)
        {
            try
            {
                await ViewModel.SetMandatory(mandatory, item);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, ViewModel, Context);
            }
        }

        public async void SetVisible(bool visible, EditStructureCheckpointItem item)
        {
            try
            {
                await ViewModel.SetVisible(visible, item);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, ViewModel, Context);
            }
        }
    }
}
