/*
 * Shows a slide-up editor for one action on a building element, added to the back stack under a
 * fixed tag so that only one copy is shown at a time. The ids travel in the arguments Bundle and
 * are read back in OnCreate. OnCreateView builds a details panel, an issue list and a delete
 * button, then Initialize loads the view model asynchronously and fills those views, popping the
 * fragment if loading fails. Edits come back through the handler callbacks. OnPause copies the
 * panel into the view model and saves it unless the action is deleted or not editable, and when
 * the fragment's animation ends the caller's weakly held handler is told which action it was.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;

namespace Milanor.Building.App.Droid.Components.Inspections.Evaluation
{
    public class ActionElementEditFragment : AEvaluationFragment, IValidationComponent, View.IOnClickListener, IIssueHandler, IIssueEditHandler, IActionEditDetailsHandler
    {
        private EditActionElementViewModel ViewModel { get; set; }
        /// <summary>
        /// Held weakly so the fragment does not keep the caller alive. It is set only in New and is
        /// not in the arguments bundle, so a fragment rebuilt by the system from its arguments has
        /// a null Handler, and OnAnimationEnd then notifies no one.
        /// </summary>
        public WeakReference<IActionEditHandler> Handler { get; private set; }

        /// <summary>
        /// These four fields are filled from Arguments in OnCreate and are not changed afterwards.
        /// </summary>
        Guid _actionId;
        int _structureId;
        int _elementStructureId;
        int? _inspectionId;

        private const string ActionIdParam = "ActionIdParam";
        private const string StructureIdParam = "StructureIdParam";
        private const string ElementStructureIdParam = "ElementStructureIdParam";
        private const string InspectionIdParam = "InspectionIdParam";

        public const string FragmentTag = "ActionEditFragment";

        /// <summary>
        /// Does nothing if a fragment with FragmentTag is already present, so repeated taps cannot
        /// stack editors. The fragment is placed in the container whose id is parentView.Id. A null
        /// handler is still wrapped, which yields a reference with no target.
        /// </summary>
        public static void DisplayAt(FragmentManager fm, View parentView, Guid actionId, int structureId, int elementStructureId, int? inspectionId = null,
            IActionEditHandler handler = null)
        {
            if (fm.FindFragmentByTag(FragmentTag) == null)
            {
                // The enter animation slides in from the bottom and the pop-exit animation slides
                // out to the bottom. The exit and pop-enter animations are 0, which means none.
                fm.BeginTransaction()
                    .SetCustomAnimations(Resource.Animation.abc_slide_in_bottom, 0, 0, Resource.Animation.abc_slide_out_bottom)
                    .Add(parentView.Id, New(actionId, structureId, elementStructureId, inspectionId, new WeakReference<IActionEditHandler>(handler)),
                        FragmentTag)
                    .AddToBackStack(FragmentTag)
                    .Commit();
            }
        }

        private static ActionElementEditFragment New(Guid actionId, int structureId, int elementStructureId, int? inspectionId, WeakReference<IActionEditHandler> handler)
        {
            var bundle = new Bundle();
            // Bundle has no Guid type, so the id is stored as text and turned back into a Guid
            // with Guid.Parse in OnCreate.
            bundle.PutString(ActionIdParam, actionId.ToString());
            bundle.PutInt(StructureIdParam, structureId);
            bundle.PutInt(ElementStructureIdParam, elementStructureId);
            bundle.PutNullableInt(InspectionIdParam, inspectionId);

            return new ActionElementEditFragment { Arguments = bundle, Handler = handler };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _actionId = Guid.Parse(Arguments.GetString(ActionIdParam));
            _structureId = Arguments.GetInt(StructureIdParam);
            _elementStructureId = Arguments.GetInt(ElementStructureIdParam);
            // When no inspection id was stored the key is absent, so the field stays null.
            _inspectionId = Arguments.ContainsKey(InspectionIdParam) ? Arguments.GetInt(InspectionIdParam) : (int?)null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            // The keyboard from the screen underneath is hidden before the editor appears.
            Context.HideKeyboard();

            // The root view that is returned is this wrapper, and it gets a generated id.
            // SelectIssue passes View, which is this frame, to IssueEditFragment.DisplayAt, so the
            // frame needs an id it can be addressed by.
            var frameLayout = new FrameLayout(Context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };

            View view = inflater.Inflate(Resource.Layout.fragment_action_edit, container, false);
            frameLayout.AddView(view);

            // The view with id scrollView is a LinearLayout. With BeforeDescendants it takes focus
            // before its children, so no edit field grabs focus when the editor opens.
            var scrollView = view.FindViewById<LinearLayout>(Resource.Id.scrollView);
            scrollView.Focusable = true;
            scrollView.DescendantFocusability = DescendantFocusability.BeforeDescendants;
            // Only the Changing type is turned off. Children that are added or removed still
            // animate, but size changes of existing children do not.
            scrollView.LayoutTransition.DisableTransitionType(global::Android.Animation.LayoutTransitionType.Changing);

            // The details panel reports edits through ActionDetailsHandler to OnUrgencyChanged,
            // OnActionTypeChanged and OnInterventionTeamChanged.
            scrollView.AddView(_detailsPanel = new ActionEditDetailsView(Context)
            {
                ActionDetailsHandler = this,
                Title = Localization.ActionDetails
            });

            _issuesPanel = new PanelView(Context)
            {
                Title = Localization.Issue
            };
            _issuesPanel.AddView(_issueListView = new IssueListView(Context)
            {
                IssueHandler = this
            });

            scrollView.AddView(_issuesPanel);

            // The button starts out Gone. LoadDeleteButtonView shows it only when
            // ViewModel.AllowEdit is true.
            scrollView.AddView(_deleteButton = new Button(Context)
            {
                Text = Localization.Delete,
                Visibility = ViewStates.Gone
            });
            _deleteButton.SetTextColor(Context.GetColorCompat(Resource.Color.red));
            _deleteButton.SetOnClickListener(this);

            // Initialize is async void, so OnCreateView returns the frame before any data arrives.
            // The panels stay empty until LoadData completes.
            Initialize();

            return frameLayout;
        }

        /// <summary>
        /// Being async void, no caller can observe a failure. Exceptions are therefore caught here,
        /// reported, and the editor is closed.
        /// </summary>
        private async void Initialize()
        {
            try
            {
                await LoadData();
                LoadView();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, ViewModel, Context);

                FragmentManager.PopBackStack();
            }
        }

        /// <summary>
        /// The view model is resolved once and then reused. Load runs on every call, so
        /// OnIssueUpdated reloads the full state. _inspectionId is not passed to Load.
        /// </summary>
        private async Task LoadData()
        {
            if(ViewModel == null)
                ViewModel = Milanor.Building.App.ViewModel.IocConfig.Resolve<EditActionElementViewModel>();

            await ViewModel.Load(_actionId, _structureId, _elementStructureId);
        }

        public override void OnResume()
        {
            base.OnResume();

            if (Activity is SplitViewActivity backBar)
                backBar.BackBarSubtitle = Localization.ActionDetails;
        }

        public override void OnPause()
        {
            // Save is not awaited, but MapView runs synchronously before its first await. The
            // panel values are therefore copied into the view model before base.OnPause runs.
            Save();
            base.OnPause();

            if (Activity is SplitViewActivity backBar)
                backBar.BackBarSubtitle = null;
        }

        public async Task<bool> Validate()
        {
            return true;
        }

        private async void Save()
        {
            // If ViewModel or Action is still null, the lifted comparison null == false is false.
            // So nothing is saved when the fragment pauses before loading has finished.
            if (ViewModel?.Action?.IsDeleted == false && ViewModel.AllowEdit)
            {
                try
                {
                    MapView();
                    await ViewModel.Save();
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex, ViewModel, Context);
                }
            }
        }

        #region IFragmentOverride implementation

        public override void OnAnimationEnd()
        {
            // Passes only _actionId, and only when a handler target is still available.
            Handler?.TryGetTarget()?.OnActionUpdated(_actionId);
        }

        #endregion IFragmentOverride implementation

        #region UI Management

        private ActionEditDetailsView _detailsPanel;

        private PanelView _issuesPanel;
        private IssueListView _issueListView;

        private Button _deleteButton;

        private void MapView()
        {
            _detailsPanel?.MapView();
        }

        /// <summary>
        /// Load the view from view model
        /// </summary>
        private void LoadView()
        {
            LoadActionDetailsView();

            LoadIssuesView();

            LoadDeleteButtonView();
        }

        private void LoadActionDetailsView()
        {
            if (_detailsPanel != null)
            {
                _detailsPanel.Action = ViewModel.Action;
                _detailsPanel.InterventionTeams = ViewModel.AvailableInterventionTeams;
                _detailsPanel.InterventionTeam = ViewModel.InterventionTeam;
                _detailsPanel.ElementPath = ViewModel.ElementPath;
                _detailsPanel.LocationPath = ViewModel.LocationPath;
                _detailsPanel.AllowEdit = ViewModel.AllowEdit;
            }
        }

        private void LoadIssuesView()
        {
            if (_issuesPanel != null)
            {
                // Exactly one issue gives the singular title. Zero issues, or a null list, gives
                // the plural title.
                _issuesPanel.Title = ViewModel.AllIssues?.Count == 1 ? Localization.Issue : Localization.Issues;
                // A new list typed as IIssue is built. If AllIssues is null, Issues is set to
                // null.
                _issueListView.Issues = ViewModel.AllIssues?.ToList<IIssue>();
            }
        }

        private void LoadDeleteButtonView()
        {
            if(_deleteButton != null)
            {
                _deleteButton.Visibility = ViewModel.AllowEdit ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public void SelectIssue(int issueId, bool isNew)
        {
            // The issue editor opens inside this fragment's root frame, with this fragment as its
            // handler. Its changes therefore come back through OnIssueUpdated and OnIssueDeleted.
            IssueEditFragment.DisplayAt(FragmentManager, View, issueId, isNew, _inspectionId, this);
        }

        public async void OnIssueUpdated(int? id)
        {
            // The whole view model is reloaded, but only the issues panel is redrawn.
            await LoadData();
            LoadIssuesView();
        }

        /// <summary>
        /// The issue is first removed from the local list. Example: the last remaining issue is
        /// deleted, the list becomes empty, Action.IsDeleted is set and the editor pops, and the
        /// Save in OnPause then skips the deleted action. With issues left, OnIssueUpdated reloads
        /// without being awaited.
        /// </summary>
        public void OnIssueDeleted(int? id)
        {
            ViewModel.AllIssues.RemoveAll(i => i.Id == id);

            if (!ViewModel.AllIssues.Any())
            {
                ViewModel.Action.IsDeleted = true;
                FragmentManager.PopBackStack();
            }
            else
            {
                OnIssueUpdated(id);
            }
        }

        public async void OnClick(View v)
        {
            if (v == _deleteButton)
            {
                try
                {
                    await ViewModel.Delete();
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex, ViewModel, Context);
                }
                // The editor closes whether or not Delete succeeded, because a failure is only
                // reported.
                FragmentManager.PopBackStack();
            }
        }

        public void OnUrgencyChanged(UrgencyType? urgency)
        {
            ViewModel.UpdateUrgency(urgency);
            // The issues panel is redrawn after urgency or action type changes. A change of
            // intervention team does not redraw it.
            LoadIssuesView();
        }

        public void OnActionTypeChanged(ActionType actionType)
        {
            ViewModel.UpdateActionType(actionType);
            LoadIssuesView();
        }

        public void OnInterventionTeamChanged(Guid? interventionTeamId)
        {
            ViewModel.AssignInterventionTeam(interventionTeamId);
        }
        #endregion UI Management
    }
}
