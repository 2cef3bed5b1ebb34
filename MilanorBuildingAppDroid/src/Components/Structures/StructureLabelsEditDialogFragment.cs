/*
 * Lets the user rename the child structures of a parent structure in a dialog list. The fragment
 * loads EditStructureLabelsViewModel for the parent id and gives its Structures list to
 * StructureLabelsAdapter. Each row, a StructureLabelViewHolder, writes typed text straight into
 * the bound structure's Label. Nothing is saved per keystroke: when the dialog's view is
 * destroyed, the view model saves and the optional IStructureLabelHandler is told. A row shows its
 * label as a hint and puts it into the field only while the field has focus.
 */
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.ViewModel.Building;
using System;
using System.Collections.Generic;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Google.Android.Material.TextField;
using Android.Widget;
using Orientation = Android.Widget.Orientation;
using Android.Content;
using Android.Text;
using Java.Lang;
using TextView = Android.Widget.TextView;
using AndroidX.Core.Widget;
using AndroidX.Core.Content;
using Android.App;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Model;
using Android.Views.InputMethods;
using Milanor.Building.Common.Extensions;
using Android.Graphics;

namespace Milanor.Building.App.Droid.Components.Structures
{
    public class StructureLabelsEditDialogFragment : DefaultDialogFragment
    {
        private StructureLabelsAdapter _adapter;

        private EditStructureLabelsViewModel ViewModel { get; set; }

        private int _parentStructureId;

        public override string PositiveText => Milanor.Building.Common.Translations.Localization.OK;

        public override string NeutralText => null;

        public override string NegativeText => null;

        public WeakReference<IStructureLabelHandler> Handler { get; private set; }

        private const string ParentStructureIdParam = "ParentStructureIdParam";

        /// <summary>
        /// The handler is set on the instance, not in the bundle, so it is not part of the saved
        /// arguments.
        /// </summary>
        public static StructureLabelsEditDialogFragment New(int parentStructureIdParam, WeakReference<IStructureLabelHandler> handler = null)
        {
            var args = new Bundle();
            args.PutNullableInt(ParentStructureIdParam, parentStructureIdParam);
            return new StructureLabelsEditDialogFragment
            {
                Arguments = args,
                Handler = handler
            };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Read with GetInt under the same key that New writes.
            _parentStructureId = Arguments.GetInt(ParentStructureIdParam);
        }

        public override View GetView(LayoutInflater inflater, ViewGroup container = null)
        {
            var root = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical
            };
            // BeforeDescendants lets the recycler take focus ahead of its rows' fields.
            var recycler = new AndroidX.RecyclerView.Widget.RecyclerView(Context)
            {
                Focusable = true,
                FocusableInTouchMode = true,
                DescendantFocusability = DescendantFocusability.BeforeDescendants
            };
            recycler.SetLayoutManager(new LinearLayoutManager(Context));
            // The adapter is created with no list, so it shows zero rows until LoadView assigns
            // the view model's structures.
            recycler.SetAdapter(_adapter = new StructureLabelsAdapter());
            recycler.AddItemDecoration(new DividerListItemDecoration(Context, LinearLayoutManager.Vertical, true));
            recycler.SetPadding(Resources.PaddingLarge(), Resources.PaddingLarge(), Resources.PaddingLarge(), Resources.PaddingLarge());
            root.AddView(recycler);
            root.AddView(new EditText(Context) { Visibility = ViewStates.Gone });

            LoadData();

            return root;
        }

        /// <summary>
        /// Saves only when loading has produced a Structures list, so a dialog closed before
        /// loading finishes saves nothing. The handler is told only after Save completes.
        /// </summary>
        public override async void OnDestroyView()
        {
            base.OnDestroyView();
            if (ViewModel?.Structures != null)
            {
                await ViewModel.Save();
                Handler?.TryGetTarget()?.OnStructureLabelsUpdated();
            }
        }

        private async void LoadData()
        {
            // The view model is resolved once and kept, so a later GetView reloads into the same
            // instance.
            if (ViewModel == null) ViewModel = IocConfig.Resolve<EditStructureLabelsViewModel>();
            await ViewModel.Load(_parentStructureId);

            LoadView();
        }

        private void LoadView() 
        {
            // Both checks are needed because LoadView runs after an await, when either reference
            // may not be set.
            if (ViewModel != null && _adapter != null)
            {
                // The adapter shares the list the view model returns, so edits in the rows change
                // the items that Save will later write.
                _adapter.Structures = ViewModel.Structures;
                _adapter.NotifyDataSetChanged();
            }
        }
    }

    class StructureLabelsAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {
        public List<Structure> Structures { get; set; }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Indexes the shared list directly; positions come from ItemCount, so they stay in
            // range while the list is not replaced.
            var structure = Structures[position];
            var holderSources = (StructureLabelViewHolder)holder;
            holderSources.Structure = structure;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new StructureLabelViewHolder(parent);
        }

        /// <summary>
        /// Zero rows while no list is assigned.
        /// </summary>
        public override int ItemCount => Structures?.Count ?? 0;
    }

    class StructureLabelViewHolder : RecyclerView.ViewHolder, ITextWatcher, View.IOnFocusChangeListener
    {
        private readonly StructureLabelView _structureLabelView;

        private IStructure _structure;
        public IStructure Structure
        {
            get => _structure;
            set
            {
                _structure = value;
                // The watcher is removed while the field is cleared, so the clearing does not
                // write an empty label back into the newly bound structure. The label is then
                // shown only as the hint.
                _structureLabelView.LabelInput.RemoveTextChangedListener(this);
                _structureLabelView.LabelInput.Text = null;
                _structureLabelView.LabelInput.AddTextChangedListener(this);
                _structureLabelView.Hint = value.Label;
                // The field is empty here, so the cursor goes to position 0.
                _structureLabelView.LabelInput.SetSelection(_structureLabelView.LabelInput.Text.Length);
            }
        }

        public StructureLabelViewHolder(ViewGroup parent) : base(GetView(parent))
        {
            _structureLabelView = (StructureLabelView) ItemView;
            // Registered once per holder. The Structure setter and OnFocusChange remove and re-add
            // it around their programmatic text changes.
            _structureLabelView.LabelInput.AddTextChangedListener(this);
            _structureLabelView.LabelInput.OnFocusChangeListener = this;
        }

        private static View GetView(ViewGroup parent)
        {
            return new StructureLabelView(parent.Context);
        }

        public void AfterTextChanged(IEditable s)
        {
        }

        public void BeforeTextChanged(ICharSequence s, int start, int count, int after)
        {
        }

        /// <summary>
        /// Every change copies the whole field into Label, so the bound structure always holds
        /// exactly what is typed.
        /// </summary>
        public void OnTextChanged(ICharSequence s, int start, int before, int count)
        {
            Structure.Label = _structureLabelView.LabelInput.Text;
        }

        /// <summary>
        /// On focus, the field is filled with the label for editing. When focus leaves and the text
        /// still equals the hint, the field is emptied without firing the watcher, and the row goes
        /// back to showing the hint. For example, with hint "Floor 1" left untouched, the field is
        /// cleared and Label stays "Floor 1"; if it was typed as "Floor 2", the text differs from
        /// the hint and stays.
        /// </summary>
        public void OnFocusChange(View v, bool hasFocus)
        {
            if (hasFocus)
            {
                _structureLabelView.LabelInput.Text = Structure.Label;
            }
            else if (_structureLabelView.LabelInput.Text.Equals(_structureLabelView.Hint))
            {
                _structureLabelView.LabelInput.RemoveTextChangedListener(this);
                _structureLabelView.LabelInput.Text = null;
                _structureLabelView.LabelInput.AddTextChangedListener(this);
            }
            // The cursor is moved to the end of whatever text remains after each focus change.
            _structureLabelView.LabelInput.SetSelection(_structureLabelView.LabelInput.Text.Length);
        }
    }
    
    /// <summary>
    /// A single-line text input that capitalises words and whose keyboard action moves to the next
    /// field, padded at the top so the floating hint has room.
    /// </summary>
    class StructureLabelView : TextInputLayout
    {
        public EditText LabelInput { get; private set; }

        public StructureLabelView(Context context) : base(context)
        {
            Initialize();
        }

        private void Initialize()
        {
            LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            AddView(LabelInput = new EditText(Context)
            {
                Background = null,
                InputType = InputTypes.TextFlagCapWords,
                ImeOptions = ImeAction.Next 
            });
            LabelInput.SetMaxLines(1);
            SetPadding(0, this.Resources.PaddingMedium(), 0, 0);
        }
    }
}
