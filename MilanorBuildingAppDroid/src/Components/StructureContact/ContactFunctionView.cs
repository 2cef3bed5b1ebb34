/*
 * A vertical form for one structure contact, with rows for type, title, From and To dates, an
 * optional building dropdown, and a location tree selector. The view handles its own click,
 * dropdown, date and tree callbacks. Each callback writes straight into the StructureContact
 * object it was given and then refreshes the affected rows. Setting StructureContact fills the top
 * rows; SetStructure stores the structure context and sets up the building and location rows. Both
 * must be done before any row is used, since the callbacks read _structureContact and, in several
 * branches, _structure.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Util;
using System;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Enums;
using Android.Views;
using Milanor.Building.Common.Translations;
using Milanor.Building.App.Model;
using Milanor.Building.App.Droid.Components.Structures;
using System.Linq;
using System.Collections.Generic;
using Milanor.Building.Common;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    public class ContactFunctionView : LinearLayout, View.IOnClickListener, IDropDownHandler<StructureContactType>, DatePickerDialog.IOnDateSetListener, IStructureSelectorHandler, IDropDownHandler<BuildingSummary>
    {
        private Divider _titleDivider;
        private SelectableSplitLabelView _fromView;
        public SelectableSplitLabelView ToView;
        private Divider _structureDivider;
        private StructureSelectorView _structureView;
        private Divider _buildingDivider;
        private DropDownView<BuildingSummary> _buildingView;

        private DatePicker _fromPicker;
        private DatePicker _toPicker;

        private Milanor.Building.App.Model.Table.StructureContact _structureContact;
        private Milanor.Building.App.Model.Table.Structure _structure;
        private int? _buildingStructureId;
        private string _buildingLabel;
        private List<StructureType> _allowedStructureTypesForLocation;
        /// <summary>
        /// When false, no building dropdown is shown, and the location tree is fixed to the
        /// structure's building, or to its site.
        /// </summary>
        private bool _allowSelectBuilding;
        List<ListItem<BuildingSummary>> _buildings;

        public DropDownEnumView<StructureContactType> TypeView { get; private set; }
        public SelectableSplitLabelView TitleView { get; private set; }

        public Milanor.Building.App.Model.Table.StructureContact StructureContact
        {
            set
            {
                _structureContact = value;
                LoadStructureContactView();
            }
        }

        public void SetStructure(Milanor.Building.App.Model.Table.Structure structure, int? buildingStructureId, string buildingLabel, List<StructureType> allowedStructureTypesForLocation, bool allowSelectbuilding = false, List<BuildingSummary> buildings = null)
        {
            _structure = structure;
            _buildingStructureId = buildingStructureId;
            _buildingLabel = buildingLabel;
            _allowedStructureTypesForLocation = allowedStructureTypesForLocation;
            _allowSelectBuilding = allowSelectbuilding;
            // Each building becomes a list item labeled with its own label. A null list leaves
            // _buildings null.
            _buildings = buildings?.Select(b => new ListItem<BuildingSummary>
            {
                Value = b,
                Label = b.Label
            }).ToList();

            // The order matters: LoadStructureView reads the building dropdown's selection, which
            // LoadBuildingView sets.
            LoadBuildingView();
            LoadStructureView();
        }

        public ContactFunctionView(Context context) : base(context)
        {
            Initialize();
        }

        public ContactFunctionView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public ContactFunctionView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        private void Initialize()
        {
            // The title, building and location rows, and their dividers, start hidden until the
            // load methods decide to show them.
            Orientation = Orientation.Vertical;

            AddView(TypeView = new DropDownEnumView<StructureContactType>(Context, false)
            {
                LeftText = Milanor.Building.Common.Translations.Localization.Type,
            });

            AddView(new Divider(base.Context));

            AddView(TitleView = new SelectableSplitLabelView(Context)
            {
                LeftText = Milanor.Building.Common.Translations.Localization.Title,
                Visibility = ViewStates.Gone,
            });

            AddView(_titleDivider = new Divider(Context));

            AddView(_fromView = new SelectableSplitLabelView(base.Context)
            {
                LeftText = Milanor.Building.Common.Translations.Localization.From,
            });

            AddView(new Divider(base.Context));

            AddView(ToView = new SelectableSplitLabelView(base.Context)
            {
                LeftText = Milanor.Building.Common.Translations.Localization.To,
            });

            AddView(_buildingDivider = new Divider(Context)
            {
                Visibility = ViewStates.Gone,
            });

            AddView(_buildingView = new DropDownView<BuildingSummary>(Context, false)
            {
                Label = Localization.Building,
                Visibility = ViewStates.Gone,
            });

            AddView(_structureDivider = new Divider(Context)
            {
                Visibility = ViewStates.Gone,
            });

            AddView(_structureView = new StructureSelectorView(Context)
            {
                LeftText = Milanor.Building.Common.Translations.Localization.Location,
                Visibility = ViewStates.Gone,
            });
        }

        /// <summary>
        /// This runs again after every edit, so it refreshes all text and re-registers the same
        /// listeners each time.
        /// </summary>
        void LoadStructureContactView()
        {
            TypeView.SelectedValue = _structureContact.Type;
            TypeView.DropDownHandler = new System.WeakReference<Milanor.Building.App.Droid.Views.IDropDownHandler<Milanor.Building.Common.Enums.StructureContactType>>(this);

            // The title row is shown when a function text exists or the type is General. Because
            // OnValueSelected clears the function for any other type, switching away from General
            // hides the row and its divider.
            TitleView.Visibility = !string.IsNullOrEmpty(_structureContact.Function) || _structureContact.Type == StructureContactType.General ? ViewStates.Visible : ViewStates.Gone;
            _titleDivider.Visibility = TitleView.Visibility;
            TitleView.RightText = _structureContact.Function;
            // Dates use the current culture's short date format. A null date leaves the right text
            // null.
            _fromView.RightText = _structureContact.From?.ToShortDateString();
            ToView.RightText = _structureContact.To?.ToShortDateString();

            TitleView.SetOnClickListener(this);
            _fromView.SetOnClickListener(this);
            ToView.SetOnClickListener(this);
        }

        void LoadBuildingView()
        {
            if (_allowSelectBuilding)
            {
                _buildingDivider.Visibility = ViewStates.Visible;
                _buildingView.DropDownHandler = new System.WeakReference<Milanor.Building.App.Droid.Views.IDropDownHandler<Milanor.Building.App.Model.BuildingSummary>>(this);
                _buildingView.Visibility = ViewStates.Visible;
                _buildingView.Items = _buildings;

                // Preselects the building whose StructureId matches. Find yields null when none
                // matches, which leaves the dropdown without a selection.
                if (_buildingStructureId.HasValue)
                    _buildingView.SelectedValue = _buildingView.Items.Find(li => li.Value.StructureId == _buildingStructureId);
            }
        }

        void LoadStructureView()
        {
            if (_allowSelectBuilding)
            {
                // With building selection on, the location row stays hidden until either a
                // structure is known or a building is selected.
                if (_structure == null && _buildingView.SelectedValue == null)
                {
                    _structureView.Visibility = ViewStates.Gone;
                }
                else
                {
                    _structureDivider.Visibility = ViewStates.Visible;
                    _structureView.Visibility = ViewStates.Visible;
                    _structureView.RightText = _structure?.Label;
                    // The tree is rooted at the selected building. With none selected it falls
                    // back to the structure's building, or its site if no building is set.
                    _structureView.Load(_buildingView.SelectedValue?.Value.StructureId ?? _structure.BuildingStructureId ?? _structure.SiteStructureId.Value, _allowedStructureTypesForLocation);
                }
            }
            else
            {
                _structureDivider.Visibility = ViewStates.Visible;
                _structureView.Visibility = ViewStates.Visible;
                // Without building selection, _structure must be set. The tree is rooted at its
                // building, or its site if no building is set, and the structure itself is
                // preselected.
                _structureView.Load(_structure.BuildingStructureId ?? _structure.SiteStructureId.Value, _allowedStructureTypesForLocation);
                _structureView.SelectedStructureId = _structure.Id.Value;
                _structureView.RightText = _structure.Label;
            }

            // The tree handler is set in every branch, even when the location row stays hidden.
            _structureView.StructureHandler = new WeakReference<IStructureSelectorHandler>(this);
        }

        public void OnClick(View v)
        {
            // The input is prefilled from GetTypeOrFunction. OK writes the text as the function
            // and reloads the rows; Cancel changes nothing.
            if (v == TitleView)
            {
                var dialog = new InputDialog(Context)
                    .SetHint(Localization.Title)
                    .SetText(_structureContact.GetTypeOrFunction());
                dialog.SetPositiveButton(Localization.OK, (sender, args) =>
                {
                    _structureContact.Function = dialog.Text;
                    this.LoadStructureContactView();
                });
                dialog.SetNegativeButton(Localization.Cancel, (IDialogInterfaceOnClickListener)null);
                dialog.Show();
            }
            else if (v == _fromView)
            {
                var date = _structureContact.From ?? DateTime.Now;
                // DatePickerDialog months are zero-based, while DateTime months run 1 to 12. So
                // March (3) is passed as 2, and OnDateSet adds 1 back. An unset date opens at
                // today. The picker is stored so OnDateSet can tell which field the date is for.
                var dialog = new DatePickerDialog(Context, this, date.Year, date.Month - 1, date.Day);
                _fromPicker = dialog.DatePicker;
                dialog.Show();
            }
            else if (v == ToView)
            {
                var date = _structureContact.To ?? DateTime.Now;
                var dialog = new DatePickerDialog(Context, this, date.Year, date.Month - 1, date.Day);
                _toPicker = dialog.DatePicker;
                dialog.Show();
            }
        }

        public void OnValueSelected(StructureContactType value, View view)
        {
            _structureContact.Type = value;
            // A function text is kept only for the General type.
            if (value != StructureContactType.General)
                _structureContact.Function = null;

            LoadStructureContactView();
            TypeView.Invalidate();
        }

        public void OnDateSet(DatePicker view, int year, int month, int dayOfMonth)
        {
            // Example: the picker reports month 2, which becomes March. The time part is midnight.
            var date = new DateTime(year, month + 1, dayOfMonth);

            // A picker from a dialog that has since been replaced by a newer one matches neither
            // field, and its date is dropped.
            if (view == _fromPicker)
                _structureContact.From = date;
            else if (view == _toPicker)
                _structureContact.To = date;

            LoadStructureContactView();
        }

        public void OnValueSelected(BuildingSummary building, View view)
        {
            // Choosing a building clears the old structure and points the contact at the building
            // itself. LoadStructureView then roots the tree at the dropdown's selection.
            _structure = null;
            _structureContact.StructureId = building.StructureId;
            LoadStructureView();
        }

        public void OnItemSelect(TreeNode value)
        {
            if (_allowSelectBuilding)
            {
                // A null node or a node without an id falls back to the selected building's
                // structure id, and the row text becomes that node's label or null.
                _structureContact.StructureId = value?.Id ?? _buildingView.SelectedValue.Value.StructureId;
                _structureView.RightText = value?.Label;
            }
            else
            {
                // Without building selection, clearing the choice falls back to the structure's
                // building and shows the building label. This requires BuildingStructureId to be
                // set.
                if (value?.Id != null)
                    _structureContact.StructureId = value.Id.Value;
                else
                {
                    _structureContact.StructureId = _structure.BuildingStructureId.Value;
                    _structureView.RightText = _buildingLabel;
                }
            }
        }
    }
}
