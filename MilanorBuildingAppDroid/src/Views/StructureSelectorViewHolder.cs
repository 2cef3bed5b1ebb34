/*
 * Row holder for a tree of structures in a RecyclerView, with an optional checkbox for
 * multi-select. Tapping a leaf row toggles its checkbox, and the change is reported as
 * OnStructureSelected; tapping a row with children asks the handler to LoadChildren instead. The
 * binding code sets TreeNode, IsMultiSelect and the checked state through SetChecked.
 */
using System;
using System.Linq;
using System.Runtime.Versioning;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Structures;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Views
{
    public class StructureSelectorViewHolder : RecyclerView.ViewHolder, 
        Android.Views.View.IOnClickListener, 
        
        //Xamarin bug... On certain phones, setOnCheckedChangeListener does not behave well when called too
        // frequently. We need to pass the context instead of declaring it in the lambda
        CompoundButton.IOnCheckedChangeListener
    {
        public WeakReference<IStructureSelectorViewHolderHandler> StructureSelectorViewHolderHandler { get; set; }
        private readonly TextView _label;
        private readonly CheckBox _checkBox;
        private bool _isMultiSelect;
        private TreeNode _treeNode;

        public bool IsMultiSelect
        {
            get => _isMultiSelect;
            set
            {
                _isMultiSelect = value;
                // Invisible rather than Gone keeps the checkbox's space, so labels line up whether
                // or not multi-select is on.
                _checkBox.Visibility = value ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Invisible;
            }
        }

        public TreeNode TreeNode
        {
            get => _treeNode;

            set
            {
                _treeNode = value;
                // A null node leaves the previous label text in place.
                if (value is null) return;
                _label.Text = value.Label;
            }
        }
        
        public StructureSelectorViewHolder(Android.Views.View view) : base(view)
        {
            view.SetOnClickListener(this);
            _label = view.FindViewById<TextView>(Resource.Id.ListViewItem_Text);
            _checkBox = view.FindViewById<CheckBox>(Resource.Id.StructureSelector_selectableCheckBox);
        }

        public void SetChecked(bool @checked)
        {
            // Detaching the listener during the programmatic change keeps rebinding from firing
            // OnStructureSelected. The listener is only attached here, so until SetChecked has run
            // once, checkbox changes are not reported.
            _checkBox.SetOnCheckedChangeListener(null);
            _checkBox.Checked = @checked;
            _checkBox.SetOnCheckedChangeListener(this);
        }

        public void SetCheckedEnabled(bool checkedEnabled)
        {
            _checkBox.Enabled = checkedEnabled;
        }

        public void OnClick(Android.Views.View v)
        {
            // The != true test treats null and empty Children alike as a leaf.
            if(TreeNode.Children?.Any() != true)
            {
                // A disabled checkbox ignores row taps; otherwise PerformClick toggles it and,
                // through the listener, reports the change.
                if (_checkBox.Enabled) _checkBox.PerformClick();
            }
            else
            {
                StructureSelectorViewHolderHandler?.TryGetTarget()?.LoadChildren(TreeNode);
            }
        }
        
        
        public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            // Only the node is reported, not isChecked, so the handler has to track or read the
            // selection itself.
            StructureSelectorViewHolderHandler?.TryGetTarget()?.OnStructureSelected(TreeNode);
        }
    }
}
