/*
 * Shows, as a RecyclerView, the direct issues of one inspection and structure, which
 * InspectionDirectIssueListViewModel fetches and DirectIssueListAdapter renders. Every constructor
 * runs Initialize to set up the view model, the adapter, the layout and the dividers. Load or
 * Refresh must then be called with the ids before any rows appear. The component also serves as
 * the adapter's group and issue handler, passing selections on to the IDirectIssueHandler in
 * IssueHandler, and it hands view-model errors to ExceptionHelper.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;
using static AndroidX.RecyclerView.Widget.RecyclerView;

namespace Milanor.Building.App.Droid.Components.Inspections.Evaluation
{
    public class DirectIssueListComponent : RecyclerView, IIssueGroupHandler, IIssueHandler
    {
        #region Private members

        /// <summary>
        /// Kept so that LoadView can pass the inspection id to the adapter and both loads can query
        /// the view model.
        /// </summary>
        private int _inspectionId;

        private int _structureId;

        private bool _subTitleHeader;
        
        private DirectIssueListAdapter _adapter;

        private InspectionDirectIssueListViewModel _viewModel;
        #endregion

        #region Public properties

        /// <summary>
        /// Held weakly so this view does not keep the handler alive; if the target has been
        /// collected, selections are silently dropped.
        /// </summary>
        public WeakReference<IDirectIssueHandler> IssueHandler { get; set; }

        public string Title
        {
            // Delegates to the adapter, which exists once Initialize has run in any constructor.
            get => _adapter.Title;
            set => _adapter.Title = value;
        }
        #endregion

        #region Public methods

        public DirectIssueListComponent(Context context) : base(context)
        {
            Initialize();
        }

        public DirectIssueListComponent(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public DirectIssueListComponent(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public void Load(int inspectionId, int structureId, bool subTitleHeader = false)
        {
            _inspectionId = inspectionId;
            _structureId = structureId;
            _subTitleHeader = subTitleHeader;

            LoadData();
        }

        /// <summary>
        /// Unlike Load, this only reloads the view model and notifies the adapter; it does not
        /// reassign the adapter's InspectionId, DirectIssues or SubTitleHeader. As an async void
        /// method it must catch its own errors, because callers cannot await it.
        /// </summary>
        public async void Refresh(int inspectionId, int structureId, bool subTitleHeader = false)
        {
            _inspectionId = inspectionId;
            _structureId = structureId;
            _subTitleHeader = subTitleHeader;

            try
            {
                await _viewModel.Load(_inspectionId, _structureId);
                _adapter.NotifyDataSetChanged();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, Context);
            }
        }

        #endregion

        #region Private methods
        
        private void Initialize()
        {
            if (_viewModel == null)
                _viewModel = IocConfig.Resolve<InspectionDirectIssueListViewModel>();

            // The adapter gets weak references back to this view, so the view and adapter do not
            // hold each other strongly.
            SetAdapter((_adapter = new DirectIssueListAdapter
            {
                IssueGroupHandler = new WeakReference<IIssueGroupHandler>(this),
                IssueHandler = new WeakReference<IIssueHandler>(this)
            }));
            SetLayoutManager(new LinearLayoutManager(Context));
            AddItemDecoration(new DividerListItemDecoration(Context, 1, true));

            // Turns off nested scrolling for this list.
            NestedScrollingEnabled = false;
        }

        /// <summary>
        /// Fire-and-forget: LoadView runs only after the awaited load completes, and any failure
        /// from either step goes to the catch.
        /// </summary>
        private async void LoadData()
        {
            try
            {
                if (_viewModel != null)
                {
                    await _viewModel.Load(_inspectionId, _structureId);
                    LoadView();
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, Context);
            }
        }

        private void LoadView()
        {
            // Guards against LoadView being reached before Initialize has created both objects.
            if (_adapter == null || _viewModel == null)
                return;
            
            _adapter.InspectionId = _inspectionId;
            _adapter.DirectIssues = _viewModel.DirectIssues;
            _adapter.SubTitleHeader = _subTitleHeader;
            _adapter.NotifyDataSetChanged();
        }

        #endregion

        #region Implementation of IIssueGroupHandler and IIssueHandler

        /// <summary>
        /// Creates the issue through the view model, then selects it with isNew true so the handler
        /// can treat it as freshly added.
        /// </summary>
        public async void AddIssue()
        {
            try
            {
                var issue = await _viewModel.AddIssue();
                SelectIssue(issue.Id.Value, true);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, Context);
            }
        }

        public void SelectIssue(int issueId, bool isNew)
        {
            // Handles a null IssueHandler; a weak reference whose target was collected yields a
            // null handler below.
            if (IssueHandler is not { } issueHandler)
                return;

            issueHandler.TryGetTarget(out var handler);
            handler?.SelectDirectIssue(issueId, isNew);
        }
        #endregion
    }
}
