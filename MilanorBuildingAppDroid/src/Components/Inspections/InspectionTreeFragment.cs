/*
 * Shows an inspection's structure tree in a RecyclerView through TreeAdapter, loading it with
 * InspectionTreeViewModel and keeping the adapter's selection, the back-bar title and, in tablet
 * mode, the split-view detail pane in step. New stores the inspection id in the arguments,
 * OnCreate reads it, and OnCreateView builds the list and starts the asynchronous load. Row taps
 * return from the adapter through OnSelected, while arrow and action taps arrive through
 * OnTreeNodeDetailsSelected and OnTreeNodeActionsSelected. Editing opens a dialog on tablets or an
 * activity for result on phones, and Reload fetches the whole tree again and restores the
 * selection by structure id.
 */
using Android.OS;
using Android.Views;
using System;
using Milanor.Building.App.Model;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Extensions;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.Common.Enums;
using AndroidX.RecyclerView.Widget;
using AndroidX.AppCompat.Widget;
using Android.App;
using System.Threading.Tasks;
using Milanor.Building.Common.Translations;
using Milanor.Building.App.Droid.Components.Structures;
using Android.Content;
using static Milanor.Building.App.Model.TreeDataSource;

namespace Milanor.Building.App.Droid.Components.Inspections
{
    public class InspectionTreeFragment : MasterFragment, ITreeNodeDetailHandler, ITreeSelectionHandler, IStructureHandler, InspectionDetailHandler
    {
        RecyclerView _rv;
        TreeAdapter _adapter;
        /// <summary>
        /// Shown in OnCreateView and dismissed at the end of LoadData, whether loading succeeds or
        /// fails.
        /// </summary>
        Dialog _progressDialog;

        public InspectionTreeViewModel ViewModel { get; private set; }
        private int _inspectionId;

        /// <summary>
        /// Null until OnCreateView has created the adapter.
        /// </summary>
        public TreeNode SelectedTreeNode => _adapter?.SelectedTreeNode;

        #region life-cycle/instance methods

        private const string InspectionIdParam = "InspectionIdParam";
        /// <summary>
        /// Passed to StartActivityForResult by both phone edit paths so OnActivityResult can
        /// recognise the returning edit screen.
        /// </summary>
        private const int CheckPointElementEditRequestCode = 65;

        public static InspectionTreeFragment New(int inspectionId)
        {
            var args = new Bundle();
            args.PutInt(InspectionIdParam, inspectionId);

            return new InspectionTreeFragment
            {
                Arguments = args
            };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Arguments are expected to have been filled by New; the id is kept for every later
            // Load and edit call.
            _inspectionId = Arguments.GetInt(InspectionIdParam);
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {

            // Opened before the list exists; LoadData closes it once the first load has finished.
            _progressDialog = new SpinningProgressDialog(Context);
            _progressDialog.Show();

            _rv = new RecyclerView(Context);
            // The adapter reaches this fragment only through weak references, so it holds no
            // strong reference back to it.
            _adapter = new TreeAdapter
            {
                TreeNodeDetailHandler = new System.WeakReference<ITreeNodeDetailHandler>(this),
                TreeSelectionHandler = new System.WeakReference<ITreeSelectionHandler>(this),
            };
            // Stable ids come from GetItemId, which uses each node's hash code.
            _adapter.HasStableIds = true;

            _rv.SetAdapter(_adapter);


            var manager = new AnimatedLayoutManager(Context, 1, RecyclerView.Vertical);
            _rv.SetLayoutManager(manager);
            _rv.AddItemDecoration(new DividerItemDecoration(Context, manager.Orientation));

            // LoadData is async void, so the empty list is returned at once and filled when the
            // load completes.
            LoadData();
            return _rv;
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only tablets have a detail pane to refresh; the result code is not checked, so a
            // cancelled edit refreshes as well.
            if (requestCode == CheckPointElementEditRequestCode && Resources.IsTabletMode())
            {
                OnTreeNodeDetailsSelected(SelectedTreeNode);
            }
        }

        private async void LoadData()
        {
            try
            {
                // The view model is resolved on the first load only and reused by later loads and
                // reloads.
                ViewModel ??= IocConfig.Resolve<InspectionTreeViewModel>();
                await ViewModel.Load(_inspectionId);
                LoadView();
            }
            catch (Exception e)
            {
                // A failing Resolve or Load skips LoadView, so the list stays empty.
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }

            // Outside the try so the spinner closes on both the success and the error path.
            _progressDialog?.Dismiss();
        }

        private void LoadView()
        {
            // The fragment may have been detached while the load was awaited; then Context is null
            // and no view is touched.
            if (Context == null)
                return;

            _rv.SetItemAnimator(new DefaultItemAnimator());
            _adapter.AllowEditOnTheGo = false;
            // The adapter's setter makes the first node of the flat list the selection, which the
            // title and detail pane below then use.
            _adapter.TreeDataSource = ViewModel.TreeDataSource;
            _adapter.NotifyDataSetChanged();

            BaseActivity.BackBarTitle = SelectedTreeNode.Label;

            if (Resources.IsTabletMode())
            {
                OnTreeNodeDetailsSelected(SelectedTreeNode);
            }
        }

        #endregion

        #region ITreeSelectionHandler & IStructureHandler methods

        /// <summary>
        /// Called by the adapter after it has already stored selectedNode as its selection; the
        /// view model works out which rows collapse and expand, and those ranges are applied here
        /// and returned. On failure an empty TreeUpdateRanges is returned.
        /// </summary>
        public async Task<TreeUpdateRanges> OnSelected(TreeDataSource dataSource, TreeNode selectedNode, TreeNode previousSelectedNode)
        {
            var updateRanges = new TreeUpdateRanges();

            try
            {
                BaseActivity.BackBarTitle = selectedNode.Label;
                updateRanges = await ViewModel.HandleOnSelected(dataSource, selectedNode, previousSelectedNode);

                _rv.SetItemAnimator(new DefaultItemAnimator());
                _adapter.NotifyItemRangeUpdated(previousSelectedNode, selectedNode, updateRanges.CollapseRange, updateRanges.ExpandRange);

                if (Resources.IsTabletMode())
                {
                    if (selectedNode != previousSelectedNode)
                    {
                        OnTreeNodeDetailsSelected(selectedNode);
                    }
                    else
                    {
                        // Tapping the node that is already selected pops every entry of the
                        // activity's fragment back stack instead of showing details again.
                        Activity.SupportFragmentManager.PopBackStack(null, AndroidX.Fragment.App.FragmentManager.PopBackStackInclusive);
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }

            return updateRanges;
        }

        public void OnTreeNodeDetailsSelected(TreeNode treeNode)
        {
            BaseActivity.BackBarTitle = treeNode.Label;

            if (treeNode is StructureTreeNode structureTreeNode)
            {
                // Only structure nodes open details, identified by id and the type name as a
                // string; other nodes change the title only.
                SplitViewHandler?.TryGetTarget().ShowDetail(structureTreeNode.Id, structureTreeNode.Type.ToString());
            }
        }

        /// <summary>
        /// Menu item ids 0 and 1 match the switch cases below: assessments get only the elements
        /// entry, inspections only the checkpoints entry, and any other type an empty menu.
        /// </summary>
        public void OnTreeNodeActionsSelected(TreeNode treeNode, Android.Views.View anchorView)
        {
            var popup = new PopupMenu(Context, anchorView);

            //edit checkpoint-elements available for assessments
            if (ViewModel.Inspection.Type == InspectionType.Assessment)
                popup.Menu.Add(0, 0, 0, Localization.EditElements);

            //edit checkpoints available for inspections
            if (ViewModel.Inspection.Type == InspectionType.Inspection)
                popup.Menu.Add(0, 1, 0, Localization.EditCheckpoints);

            // Declared before assignment so the lambda can refer to itself when it unsubscribes.
            EventHandler<PopupMenu.MenuItemClickEventArgs> onMenuItemClick = null;
            onMenuItemClick = (sender, args) =>
            {
                // Nodes without an id cannot be edited, so the click is ignored.
                if (treeNode?.Id == null)
                    return;

                switch (args.Item.ItemId)
                {
                    case 0:
                        EditStructureElements(treeNode.Id.Value);
                        break;

                    case 1:
                        EditStructureCheckpoints(treeNode.Id.Value);
                        break;
                }

                popup.MenuItemClick -= onMenuItemClick;
                popup.Dismiss();
            };
            popup.MenuItemClick += onMenuItemClick;

            popup.Show();
        }

        void EditStructureElements(int structureId)
        {
            if (Resources.IsTabletMode())
            {
                // On tablets the editor is a dialog given this fragment as its IStructureHandler;
                // no inspection id is passed for element editing.
                StructureElementGroupEditDialogFragment
                    .New(
                        structureId,
                        null,
                        new System.WeakReference<IStructureHandler>(this)
                    )
                    .Show(FragmentManager, "dialog");
            }
            else
            {
                // On phones a full activity is started, and its result comes back through
                // OnActivityResult with this request code.
                StartActivityForResult(StructureElementsEditActivity.New(Context, structureId, null), CheckPointElementEditRequestCode);
            }
        }

        void EditStructureCheckpoints(int structureId)
        {
            if (Resources.IsTabletMode())
            {
                StructureCheckPointsEditDialogFragment
                    .New(
                        structureId,
                        _inspectionId,
                        new System.WeakReference<IStructureHandler>(this)
                    )
                    .Show(FragmentManager, "dialog");
            }
            else
            {
                StartActivityForResult(StructureCheckPointsEditActivity.New(Context, structureId, _inspectionId), CheckPointElementEditRequestCode);
            }
        }

        /// <summary>
        /// Selects a structure by id from outside the tree. Unlike a row tap, the adapter's
        /// selection has not changed yet, so it is set from the node the view model returns before
        /// the rows are updated.
        /// </summary>
        public async Task OnStructureSelected(int structureId)
        {
            try
            {
                if (_adapter != null)
                {
                    TreeNode previousSelectedTreeNode = _adapter.SelectedTreeNode;

                    SelectedNodeUpdateRange range = await ViewModel.SelectStructure(structureId, _adapter.TreeDataSource, previousSelectedTreeNode);
                    _adapter.SelectedTreeNode = range.SelectedNode;

                    _rv.SetItemAnimator(new DefaultItemAnimator());
                    _adapter.NotifyItemRangeUpdated(previousSelectedTreeNode, range.SelectedNode, range.CollapseRange, range.ExpandRange);

                    OnTreeNodeDetailsSelected(range.SelectedNode);
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        public void OnStructureUpdated(int structureId)
        {
            // The detail pane is refreshed only when the updated structure is the one selected,
            // and only on tablets.
            if (SelectedTreeNode.Id == structureId && Resources.IsTabletMode())
                OnTreeNodeDetailsSelected(SelectedTreeNode);
        }

        public void OnCheckClicked(int structureId)
        {
            // Reloads the tree and keeps the structure whose check was clicked selected.
            Reload(structureId);
        }

        /// <summary>
        /// Needs either an explicit id or a current selection to restore. The whole tree is loaded
        /// again, and assigning the data source resets the selection to the first node;
        /// SelectStructure then finds the wanted node in the new tree.
        /// </summary>
        public async void Reload(int? structureId = null)
        {
            try
            {
                if (_adapter != null && (structureId.HasValue || _adapter.SelectedTreeNode != null))
                {
                    TreeNode previousSelectedTreeNode = _adapter.SelectedTreeNode;
                    await ViewModel.Load(_inspectionId);
                    _adapter.TreeDataSource = ViewModel.TreeDataSource;

                    SelectedNodeUpdateRange range = await ViewModel.SelectStructure(structureId ?? previousSelectedTreeNode.Id.Value, _adapter.TreeDataSource, previousSelectedTreeNode);
                    // Without an animator the full rebuild from NotifyDataSetChanged is shown
                    // without item animations; the collapse and expand ranges are not used here.
                    _rv.SetItemAnimator(null);
                    _adapter.SelectedTreeNode = range.SelectedNode;
                    _adapter.NotifyDataSetChanged();
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        #endregion
    }
}
