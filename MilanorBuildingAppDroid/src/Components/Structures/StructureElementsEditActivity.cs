/*
 * Opens an editor for a structure's elements. The activity reads a parent structure id and an
 * optional element group id from its Intent, then places a StructureElementGroupEditDialogFragment
 * with the same ids in its content area. The fragment loads EditStructureElementsViewModel for the
 * parent id and fills a StructureElementGroupsView with the element groups, narrowed to one group
 * when a group id was given. A placeholder is shown when the structure has no groups. The fragment
 * is the rows' IElementHandler: add, edit and delete go through the view model and then refresh
 * the list. On each pause it reports the structure as updated to its optional IStructureHandler.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.OS;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.AppCompat.App;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.Common.Extensions;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel.Building;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.ViewModel;
using Milanor.Building.App.Droid.Views;
using Android.Animation;

namespace Milanor.Building.App.Droid.Components.Structures
{
    /// <summary>
    /// Orientation and screen size changes are declared as handled here, so rotating does not
    /// recreate the activity or reload the fragment.
    /// </summary>
    [Android.App.Activity(WindowSoftInputMode = SoftInput.AdjustPan, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class StructureElementsEditActivity : AppCompatActivity
    {
        public BackBar ToolBar { get; private set; }

        private int _parentStructureId;

        private int? _elementGroupStructureId;

        /// <summary>
        /// These key strings are the same as the fragment's argument keys, although each class
        /// declares its own constants.
        /// </summary>
        private const string ParentStructureIdParam = "ParentStructureIdParam";
        private const string ElementGroupStructureIdParam = "ElementGroupStructureIdParam";

        /// <summary>
        /// The group id is written only when it has a value. A missing extra is how OnCreate knows
        /// to show all groups.
        /// </summary>
        public static Intent New(Context context, int parentStructureId, int? elementGroupStructureId)
        {
            var intent = new Intent(context, typeof(StructureElementsEditActivity));
            intent.PutExtra(ParentStructureIdParam, parentStructureId);
            if(elementGroupStructureId.HasValue)
            {
                intent.PutExtra(ElementGroupStructureIdParam, elementGroupStructureId.Value);
            }
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // -1 is the fallback for a missing extra. For the group id, -1 is turned back into
            // null, so a real group id of -1 would be read as "all groups".
            _parentStructureId = Intent.GetIntExtra(ParentStructureIdParam, -1);
            var elementGroupStructureId = Intent.GetIntExtra(ElementGroupStructureIdParam, -1);
            if(elementGroupStructureId != -1) _elementGroupStructureId = elementGroupStructureId;

            SetContentView(Resource.Layout.activity_structures);

            ToolBar = FindViewById<BackBar>(Resource.Id.toolbar);
            ToolBar.Title = Milanor.Building.Common.Translations.Localization.Elements;

            // Replace leaves this fragment as the only one in the content container.
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.content, StructureElementGroupEditDialogFragment.New(_parentStructureId, _elementGroupStructureId))
                .Commit();
        }
    }

    public class StructureElementGroupEditDialogFragment : DefaultDialogFragment, Interfaces.IElementHandler
    {
        /// <summary>
        /// Resolved from IocConfig the first time LoadData runs and kept afterwards, so later loads
        /// reuse the same instance.
        /// </summary>
        private EditStructureElementsViewModel ViewModel { get; set; }

        public override string PositiveText => Milanor.Building.Common.Translations.Localization.Done;

        public override string NeutralText => null;

        public override string NegativeText => null;


        private Views.EmptyStateView _placeholder;

        private StructureElementGroupsView _structureElementGroupsView;

        private Android.Widget.ProgressBar _progress;

        private int _structureId;

        private int? _elementGroupStructureId;

        private const string ParentStructureIdParam = "ParentStructureIdParam";
        private const string ElementGroupStructureIdParam = "ElementGroupStructureIdParam";

        /// <summary>
        /// Optional. When it is null, OnPause reports nothing.
        /// </summary>
        WeakReference<IStructureHandler> _handler;

        /// <summary>
        /// The ids go into the arguments bundle, but the handler is only set on this instance, so a
        /// copy that the system rebuilds from its arguments would have no handler.
        /// </summary>
        public static StructureElementGroupEditDialogFragment New(int parentStructureId, int? elementGroupStructureId, WeakReference<IStructureHandler> handler = null)
        {
            var args = new Bundle();
            args.PutInt(ParentStructureIdParam, parentStructureId);
            if(elementGroupStructureId.HasValue)
            {
                args.PutInt(ElementGroupStructureIdParam, elementGroupStructureId.Value);
            }
            return new StructureElementGroupEditDialogFragment
            {
                Arguments = args,
                _handler = handler
            };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // New always writes this key, so the 0 that GetInt returns for a missing key is not
            // expected here.
            _structureId = Arguments.GetInt(ParentStructureIdParam);
            var elementGroupStructureId = Arguments.GetInt(ElementGroupStructureIdParam, -1);
            // Same -1 convention as the activity: -1 means no filter.
            if (elementGroupStructureId != -1) _elementGroupStructureId = elementGroupStructureId;
            SetTitle(Milanor.Building.Common.Translations.Localization.Elements);
        }

        /// <summary>
        /// Runs on every pause, not only when the dialog closes, so the handler can be told about
        /// the same structure several times.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();

            _handler?.TryGetTarget()?.OnStructureUpdated(_structureId);
        }

        public override View GetView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container = null)
        {
            // The progress bar starts visible and stays that way until LoadView hides it after the
            // data arrives.
            var layout = inflater.Inflate(Resource.Layout.dialog_structure_elements_edit, container, false);

            layout.Background = null;

            _progress = layout.FindViewById<Android.Widget.ProgressBar>(Resource.Id.progress);
            _progress.Visibility = Android.Views.ViewStates.Visible;

            var content = layout.FindViewById<ViewGroup>(Resource.Id.content);
            // Disabling the Changing type leaves only the appear and disappear animations when the
            // placeholder or list changes visibility.
            content.LayoutTransition.DisableTransitionType(Android.Animation.LayoutTransitionType.Changing);
            content.SetPadding(0, 0, 0, 0);

            // The groups view holds only a weak reference to this fragment. Taps on elements come
            // back to AddElement, EditElement and DeleteElement below.
            content.AddView((_structureElementGroupsView = new StructureElementGroupsView(Context)
            {
                ElementHandler = new WeakReference<IElementHandler>(this)
            }));

            content.AddView((_placeholder = new Views.EmptyStateView(Context)
            {
                Description = Milanor.Building.Common.Translations.Localization.NoStructureElements,
                TextColorResource = Resource.Color.placeholderTextColor,
                Visibility = Android.Views.ViewStates.Gone
            }));

            LoadData();

            return layout;
        }

        /// <summary>
        /// This is async void, so nothing can await it. Failures from resolving or loading are
        /// caught here and passed to ExceptionHelper, and in that case LoadView does not run and
        /// the progress bar stays visible.
        /// </summary>
        private async void LoadData()
        {
            try
            {
                if (ViewModel == null) ViewModel = IocConfig.Resolve<EditStructureElementsViewModel>();

                await ViewModel.Load(_structureId);
                LoadView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        private void LoadView()
        {
            // The subtitle is set only when this fragment is hosted by
            // StructureElementsEditActivity. In any other host the cast gives null and this step
            // is skipped.
            if((Activity as StructureElementsEditActivity)?.ToolBar is var toolBar && toolBar != null)
            {
                toolBar.Subtitle = ViewModel.Title;
            }

            if (_structureElementGroupsView is var view && view != null)
            {
                var elementGroups = ViewModel.ElementGroups;

                // With a group id, only the entry whose key Id matches is kept. For example,
                // groups 4, 7 and 9 filtered by 7 leave only group 7, and an id that matches
                // nothing leaves the dictionary empty.
                if (_elementGroupStructureId != null)
                {
                    elementGroups = elementGroups
                        .Where(sg => sg.Key.Id == _elementGroupStructureId)
                        .ToDictionary(x => x.Key, x => x.Value);
                }

                // The title names the first remaining group. Without a filter, that is whichever
                // group the dictionary enumerates first.
                if (elementGroups.Any())
                {
                    SetTitle(string.Format(Milanor.Building.Common.Translations.Localization.EditItem, elementGroups.First().Key.Label));
                }
                view.ElementGroups = elementGroups;
            }

            // The check uses the unfiltered ElementGroups. A filter that matches nothing still
            // hides the placeholder as long as the structure has at least one group.
            if (_placeholder != null) _placeholder.Visibility = ViewModel.ElementGroups.Any() ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
            if (_progress != null) _progress.Visibility = Android.Views.ViewStates.Gone;
        }

        /// <summary>
        /// Awaits the view model and then redraws the rows. On failure the redraw is skipped and
        /// ExceptionHelper handles the exception.
        /// </summary>
        public async void AddElement(int elementGroupStructureId, string label)
        {
            try
            {
                await ViewModel.Add(elementGroupStructureId, label);
                _structureElementGroupsView.NotifyDataSetChanged();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        /// <summary>
        /// Follows the same pattern as AddElement: awaits the change, then calls
        /// NotifyDataSetChanged.
        /// </summary>
        public async void EditElement(int elementStructureId, string label)
        {
            try
            {
                await ViewModel.Edit(elementStructureId, label);
                _structureElementGroupsView.NotifyDataSetChanged();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        /// <summary>
        /// Same pattern. The list redraws from the view model's groups after the delete completes.
        /// </summary>
        public async void DeleteElement(int elementStructureId)
        {
            try
            {
                await ViewModel.Delete(elementStructureId);
                _structureElementGroupsView.NotifyDataSetChanged();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }
    }

}
