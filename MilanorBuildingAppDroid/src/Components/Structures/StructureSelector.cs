/*
 * Lets the user pick a structure from a tree shown in a dialog. StructureSelectorView is a
 * clickable row that opens StructureSelectorDialog, passing the building id, allowed pick types
 * and optional root set by Load. It then shows the chosen node's label on its right side. The
 * dialog builds its list in OnCreateDialog, loads the tree through PickStructureViewModel
 * asynchronously, and fills the adapter once loading ends. Picking a node, opening its children or
 * pressing Clear reports back through a weak handler reference. The negative button doubles as
 * Back whenever the dialog is below the top level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Model;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using Xamarin.Essentials;

namespace Milanor.Building.App.Droid.Components.Structures
{
    public class StructureSelectorView : Views.SelectableSplitLabelView,
        View.IOnClickListener, IStructureSelectorHandler
    {
        private int _buildingStructureId;
        private int? _rootStructureId;
        private StructureSelection _defaultSelection;
        private List<StructureType> _pickTypes;

        private FragmentManager _fragmentManager;

        public int? SelectedStructureId { get; set; }
        public WeakReference<IStructureSelectorHandler> StructureHandler { get; set; }

        /// <summary>
        /// Must run before the first click, since OnClick passes these fields to the dialog. A null
        /// defaultSelection leaves the current id and text unchanged.
        /// </summary>
        public void Load(int buildingStructureId, List<StructureType> pickTypes, int? rootStructureId = null, StructureSelection defaultSelection = null)
        {
            _buildingStructureId = buildingStructureId;
            _pickTypes = pickTypes;
            _rootStructureId = rootStructureId;

            if (defaultSelection != null)
            {
                _defaultSelection = defaultSelection;
                SelectedStructureId = defaultSelection?.Id;
                RightText = defaultSelection?.Label;
            }
        }


        public StructureSelectorView(Context context) : base(context)
        {
            Initialize();
        }

        public StructureSelectorView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public StructureSelectorView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public StructureSelectorView(Context context, FragmentManager fragmentManager) : base(context)
        {
            _fragmentManager = fragmentManager;

            Initialize();
        }

        private void Initialize()
        {
            SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // A view built without a FragmentManager falls back to the hosting activity's manager
            // on its first click, and keeps it afterwards.
            if (_fragmentManager == null)
                if (this.Activity() != null)
                    _fragmentManager = this.Activity().SupportFragmentManager;

            new StructureSelectorDialog(_buildingStructureId, _pickTypes, _rootStructureId, new WeakReference<IStructureSelectorHandler>(this)).Show(_fragmentManager, "dialog");
        }

        /// <summary>
        /// Shows the picked node and relays it onward. A null value, sent by Clear, empties both
        /// the id and the text.
        /// </summary>
        public void OnItemSelect(TreeNode value)
        {
            this.SelectedStructureId = value?.Id;
            this.RightText = value?.Label;

            StructureHandler?.TryGetTarget()?.OnItemSelect(value);
        }
    }

    public class StructureSelectorDialog : AndroidX.Fragment.App.DialogFragment,
        IDialogInterfaceOnShowListener,
        IStructureSelectorViewHolderHandler
    {
        public delegate void DismissedHandler();
        public event DismissedHandler Dismissed;

        public PickStructureViewModel ViewModel { get; private set; }

        private ProgressBar _progress;
        private StructureSelectorAdapter _adapter;
        private readonly WeakReference<IStructureSelectorHandler> _handler;
        private readonly List<StructureType> _pickTypes;
        private readonly int _buildingStructureId;
        private readonly int? _rootStructureId;
        private readonly bool _canClear;

        public StructureSelectorDialog(int buildingStructureId, List<StructureType> pickTypes, int? rootStructureId = null, WeakReference<IStructureSelectorHandler> handler = null, bool CanClear = true)
        {
            _buildingStructureId = buildingStructureId;
            _rootStructureId = rootStructureId;
            _pickTypes = pickTypes;
            _handler = handler;
            _canClear = CanClear;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Loading starts before OnCreateDialog runs, so the load and the dialog build can
            // finish in either order. LoadView and OnCreateDialog each use whatever the other has
            // already set up.
            LoadData();
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context)
            {
                Orientation = Android.Widget.Orientation.Vertical
            };

            var list = new RecyclerView(Context);
            _adapter = new StructureSelectorAdapter()
            {
                Handler = new WeakReference<IStructureSelectorViewHolderHandler>(this),
                TreeNodes = ViewModel?.Tree,
                PickTypes = ViewModel?.PickTypes
            };
            list.SetAdapter(_adapter);
            list.SetLayoutManager(new LinearLayoutManager(Context));
            list.AddItemDecoration(new DividerItemDecoration(Context, LinearLayoutManager.Vertical));

            layout.AddView(list);
            layout.AddView(_progress = new ProgressBar(Context)
            {
                Indeterminate = true
            });

            var builder = new AlertDialog.Builder(Context)
                .SetNegativeButton(Localization.Cancel, (IDialogInterfaceOnClickListener)null)
                .SetView(layout);

            if (_canClear)
            {
                builder.SetPositiveButton(Localization.Clear, (IDialogInterfaceOnClickListener) null);
            }

            var dialog = builder.Create();
            dialog.SetOnShowListener(this);
            
            return dialog;
        }

        private async void LoadData()
        {
            try
            {
                if (ViewModel == null)
                    ViewModel = IocConfig.Resolve<PickStructureViewModel>();

                await ViewModel.Init(_buildingStructureId, _pickTypes, _rootStructureId);

                LoadView();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, ViewModel, Context);
            }
        }

        private void LoadView()
        {
            // If the dialog view has not been built yet, there is nothing to fill; OnCreateDialog
            // reads ViewModel.Tree itself when it runs.
            if (_adapter != null)
            {
                // An empty tree closes the dialog with a short notice instead of showing an empty
                // list.
                if (!ViewModel.Tree.Any())
                {
                    Toast.MakeText(Context, Localization.NoPrivateUnitsForBuilding, ToastLength.Short).Show();
                    Dismiss();
                }
                else
                {
                    _adapter.TreeNodes = ViewModel.Tree;
                    _adapter.PickTypes = ViewModel.PickTypes;
                    _adapter.NotifyDataSetChanged(false, false);
                }
            }

            // The spinner is hidden once loading ends, whether or not the tree had nodes.
            if (_progress != null) _progress.Visibility = ViewStates.Gone;
        }

        public void OnStructureSelected(TreeNode value)
        {
            _handler?.TryGetTarget()?.OnItemSelect(value);

            // The dismissal is posted 100 ms later on the current thread's looper, after the
            // handler has already been told of the selection.
            new Android.OS.Handler().PostDelayed(() => Dismiss(), 100);
        }

        public override void Dismiss()
        {
            base.Dismiss();

            // Raised on every path that calls Dismiss: a pick, Clear, Back at the top level, or an
            // empty tree.
            Dismissed?.Invoke();
        }

        public void LoadChildren(TreeNode value)
        {
            ReloadList(value.Children);
            // Opening a branch both shows its children and reports that node as selected, so the
            // selector's text follows the navigation.
            _handler?.TryGetTarget()?.OnItemSelect(value);
        }

        private void ReloadList(List<TreeNode> items, bool navigateBack = false)
        {
            _adapter.TreeNodes = items;
            _adapter.NotifyDataSetChanged(navigateBack, true);

            // The level on screen is identified by the parent of its first item. Top-level nodes
            // have no parent, and neither does an empty list, so in those cases the button reads
            // Cancel instead of Back.
            var parent = items?.FirstOrDefault()?.Parent;
            ((AlertDialog) Dialog).GetButton((int)DialogButtonType.Negative).Text = parent == null ? Localization.Cancel : Localization.Back;
        }

        public void OnShow(IDialogInterface dialog)
        {
            var builder = dialog as AlertDialog;
            builder.GetButton((int)DialogButtonType.Positive).Click += Clear;
            builder.GetButton((int)DialogButtonType.Negative).Click += Back;
        }
        
        private void Back(object sender, EventArgs eventArgs)
        {
            // Example: while showing the children of node B, whose parent is A, Back reloads A's
            // children. While showing the children of a top-level node, it reloads ViewModel.Tree.
            // At the top level, it closes the dialog.
            var currentSelectedNode = _adapter.TreeNodes?.FirstOrDefault()?.Parent;
            if (currentSelectedNode == null)
            {
                Dismiss();
            }
            else
            {
                var parentNode = currentSelectedNode.Parent;
                ReloadList(parentNode != null ? parentNode.Children : this.ViewModel.Tree, true);
            }
        }

        private void Clear(object o, EventArgs eventArgs)
        {
            // Sending null clears the selection in the receiving view before the dialog closes.
            _handler?.TryGetTarget()?.OnItemSelect(null);
            Dismiss();
        }
    }
}
