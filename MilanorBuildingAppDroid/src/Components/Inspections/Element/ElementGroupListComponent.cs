using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.WeakEvents;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Extensions;
using Milanor.Common.Enums;
using Action = Milanor.Building.App.Model.Table.Maintenance.Action;

namespace Milanor.Building.App.Droid.Components.Inspections.Element
{
    /// <summary>
    /// List of the element groups of a structure in an element inspection, each with its elements
    /// and their jobs. Jobs, issues and photos are stored through the view model; the hosting screen
    /// is told through the weak events and handlers below.
    /// </summary>
    public class ElementGroupListComponent : RecyclerView, IElementItemHandler
    {
        #region Private members

        private ElementGroupListAdapter _adapter;

        private InspectionElementsDetailViewModel _viewModel;

        private readonly WeakEventManager<int> _editElementGroupClickedWeakEventManager = new WeakEventManager<int>();
        private readonly WeakEventManager<Tuple<int?, int>> _addMultimediaClickedWeakEventManager = new WeakEventManager<Tuple<int?, int>>();
        private readonly DelegateWeakEventManager _actionsUpdatedWeakEventManager = new DelegateWeakEventManager();

        #endregion

        #region Public properties

        /// <summary>
        /// Held weakly so this list does not keep the hosting screen alive.
        /// </summary>
        public WeakReference<IElementGroupHandler> ElementGroupHandler { get; set; }

        public WeakReference<IDirectIssueHandler> IssueHandler
        {
            get => _adapter.IssueHandler;
            set => _adapter.IssueHandler = value;
        }

        /// <summary>
        /// True when the issue of the last photo request was created for it, because the element had
        /// none yet.
        /// </summary>
        public bool IsNewIssue { get; private set; }

        /// <summary>
        /// Raised with the structure id of the element group to edit.
        /// </summary>
        public event EventHandler<int> EditElementGroupClickedWeak
        {
            add => _editElementGroupClickedWeakEventManager.AddEventHandler(value);
            remove => _editElementGroupClickedWeakEventManager.RemoveEventHandler(value);
        }

        /// <summary>
        /// Raised with the issue id and the element structure id the photos are for.
        /// </summary>
        public event EventHandler<Tuple<int?, int>> AddMultimediaClickedWeak
        {
            add => _addMultimediaClickedWeakEventManager.AddEventHandler(value);
            remove => _addMultimediaClickedWeakEventManager.RemoveEventHandler(value);
        }

        /// <summary>
        /// Raised after a job was added, removed or changed, since the issues of the structure can
        /// change with it.
        /// </summary>
        public event EventHandler ActionsUpdatedWeak
        {
            add => _actionsUpdatedWeakEventManager.AddEventHandler(value);
            remove => _actionsUpdatedWeakEventManager.RemoveEventHandler(value);
        }

        #endregion

        #region Public methods

        public ElementGroupListComponent(Context context) : base(context)
        {
            Initialize();
        }

        public ElementGroupListComponent(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public ElementGroupListComponent(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        /// <summary>
        /// Returns before the data arrives. The list is hidden while the structure has no element
        /// groups, as in inspections of another type.
        /// </summary>
        public async void Load(int inspectionId, int structureId)
        {
            try
            {
                await _viewModel.Load(inspectionId, structureId);

                _adapter.CanEditElementGroups = _viewModel.CanEditOnTheGo;
                await _adapter.SetElementGroups(_viewModel.AllElementsGroups);
                _adapter.NotifyDataSetChanged();

                Visibility = _adapter.ItemCount > 0 ? ViewStates.Visible : ViewStates.Gone;
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, Context);
            }
        }

        /// <summary>
        /// Stores a camera picture on the issue of the element, rotated and squared off the UI
        /// thread as the other photo lists do.
        /// </summary>
        public async void SaveMultimedia(byte[] pictureBytes, int issueId, int elementStructureId)
        {
            try
            {
                PictureData pictureData = null;
                await Task.Run(() =>
                {
                    using var rotatedBitmap = ImageHelper.GetRotatedBitmap(pictureBytes);
                    pictureData = ImageHelper.ConvertBitmapToPictureData(rotatedBitmap);
                });

                await _viewModel.AddMultimedium(pictureData, issueId, elementStructureId);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, Context);
            }
        }

        public Issue GetCurrentIssue()
        {
            return _viewModel.CurrentIssue;
        }

        #endregion

        #region Private methods

        private void Initialize()
        {
            if (_viewModel == null)
                _viewModel = IocConfig.Resolve<InspectionElementsDetailViewModel>();

            // The adapter holds this component only weakly, so it does not keep it alive.
            SetAdapter(_adapter = new ElementGroupListAdapter
            {
                ElementHandler = new WeakReference<IElementItemHandler>(this)
            });
            SetLayoutManager(new LinearLayoutManager(Context));

            _adapter.EditElementGroupClickedWeak += OnEditElementGroupClicked;
            _adapter.AddMultimediaClickedWeak += OnAddMultimediaClicked;
            _adapter.RemoveActionClickedWeakEventManager += OnRemoveActionClicked;
            _adapter.CreateIssueWeakEventManager += OnCreateIssue;
            _adapter.UpdateActionUrgencynWeakEventManager += OnUpdateActionUrgency;

            // Scrolling is left to an enclosing scrolling parent rather than to this list.
            NestedScrollingEnabled = false;
            Visibility = ViewStates.Gone;
        }

        private void OnEditElementGroupClicked(object sender, int elementGroupStructureId)
        {
            _editElementGroupClickedWeakEventManager.RaiseEvent(this, elementGroupStructureId, nameof(EditElementGroupClickedWeak));
        }

        /// <summary>
        /// An element without an issue sends -1; its issue is created first, so the photos have an
        /// issue to go to and the screen can open it afterwards.
        /// </summary>
        private async void OnAddMultimediaClicked(object sender, Tuple<int?, int> tuple)
        {
            try
            {
                var issueId = tuple.Item1;
                IsNewIssue = issueId == null || issueId < 0;

                if (IsNewIssue)
                {
                    var issue = await _viewModel.AddIssue(tuple.Item2);
                    issueId = issue.Id;
                }

                _addMultimediaClickedWeakEventManager.RaiseEvent(this, new Tuple<int?, int>(issueId, tuple.Item2), nameof(AddMultimediaClickedWeak));
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, Context);
            }
        }

        private async void OnRemoveActionClicked(object sender, Guid actionId)
        {
            try
            {
                await _viewModel.RemoveActionFromElement(actionId);
                _actionsUpdatedWeakEventManager.RaiseEvent(this, EventArgs.Empty, nameof(ActionsUpdatedWeak));
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, Context);
            }
        }

        /// <summary>
        /// "View issue" on an element without an issue: the issue is created and opened as new.
        /// </summary>
        private async void OnCreateIssue(object sender, Structure elementStructure)
        {
            try
            {
                var issue = await _viewModel.AddIssue(elementStructure.Id.Value);
                IssueHandler?.TryGetTarget()?.SelectDirectIssue(issue.Id.Value, true);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, Context);
            }
        }

        /// <summary>
        /// The issue whose urgency follows the job is the job's own, so the view model is pointed
        /// at it rather than at the issue it handled last.
        /// </summary>
        private async void OnUpdateActionUrgency(object sender, Action action)
        {
            try
            {
                var issueId = _viewModel.AllElementsGroups?.Values
                    .SelectMany(elements => elements)
                    .SelectMany(element => element.IssueActions)
                    .FirstOrDefault(issueAction => issueAction.Action.Id == action.Id)?.IssueId;

                _viewModel.CurrentIssue = null;
                await _viewModel.UpdateAction(action, issueId);
                _actionsUpdatedWeakEventManager.RaiseEvent(this, EventArgs.Empty, nameof(ActionsUpdatedWeak));
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, Context);
            }
        }

        #endregion

        #region Implementation of IElementItemHandler

        /// <summary>
        /// Adds a job of the chosen type to the element, on its issue or on a new one, and returns
        /// the stored job for the adapter to show.
        /// </summary>
        public async Task<Action> OnSelectActionType(InspectionElementsDetailViewModel.InspectionElement element, ActionType actionType)
        {
            try
            {
                var issueAction = await _viewModel.AddActionToElement(element.ElementStructure.Id.Value, actionType);
                var action = await _viewModel.GetAction(issueAction.ActionId.Value);

                ElementGroupHandler?.TryGetTarget()?.OnIssueActionAdded(action.Id.Value, issueAction.IssueId.Value);
                _actionsUpdatedWeakEventManager.RaiseEvent(this, EventArgs.Empty, nameof(ActionsUpdatedWeak));

                return action;
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, Context);
                throw;
            }
        }

        public void OnNewElementSelected(int elementStructureId)
        {
        }

        #endregion
    }
}
