/*
 * A dialog for setting an inspection's type, building, checklist template, scheduled date and
 * instructions. It is built in code and backed by an EditInspectionViewModel loaded for the given
 * id. Picking a building reloads the type list, and picking a type reloads the checklist list,
 * because each list is read from the view model after the earlier choice is stored. Save validates
 * and dismisses, while the negative button marks the inspection deleted and dismisses. The save
 * itself happens in OnDestroyView, which copies the views into the view model and saves unless the
 * inspection is marked deleted, then passes the inspection id to the handler.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using Google.Android.Material.TextField;
using Object = Java.Lang.Object;

namespace Milanor.Building.App.Droid.Components.Inspections.Inspection
{
    public class InspectionEditDialog : DefaultDialogFragment, IDropDownHandler<InspectionType>, IDropDownHandler<BuildingSummary>
    {
        private DropDownEnumLabelView<InspectionType> _typeView;

        private DropDownLabelView<BuildingSummary> _buildingView;

        private DateTimeEditText _dateView;

        private TextInputLayout _instructionsLayout;

        private DropDownLabelView<ChecklistNode> _checklistView;

        /// <summary>
        /// Null is passed straight to the view model load. It also switches the negative button
        /// text from Back to Cancel.
        /// </summary>
        private int? _inspectionId;

        private const string InspectionIdParam = "InspectionIdParam";

        /// <summary>
        /// Read again from resources on every access, and used for all four sides of the layout
        /// padding.
        /// </summary>
        private int Padding => Resources.PaddingMedium();

        /// <summary>
        /// Set only in New and not stored in the arguments bundle, so a dialog the system
        /// re-creates from its arguments has no handler and skips the update callback.
        /// </summary>
        private WeakReference<IInspectionEditHandler> _handler;

        private EditInspectionViewModel _viewModel;


        public static InspectionEditDialog New(int? inspectionId, WeakReference<IInspectionEditHandler> handler = null)
        {

            var bundle = new Bundle();
            bundle.PutNullableInt(InspectionIdParam, inspectionId);

            // The id travels in Arguments so that OnCreate can read it back.
            return new InspectionEditDialog { Arguments = bundle, _handler = handler };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _inspectionId = Arguments.GetNullableInt(InspectionIdParam);
        }

        public override string PositiveText => Localization.Save;

        public override string NegativeText =>
            _inspectionId.HasValue ? Localization.Back : Localization.Cancel;

        public override View GetView(LayoutInflater inflater, ViewGroup container = null)
        {
            // A container that is focusable in touch mode, with BeforeDescendants, takes focus
            // before its children, so no field is focused when the dialog opens.
            var layout = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical,
                FocusableInTouchMode = true,
                DescendantFocusability = DescendantFocusability.BeforeDescendants
            };
            layout.SetPadding(Padding, Padding, Padding, Padding);



            layout.AddView(_typeView = new DropDownEnumLabelView<InspectionType>(Context)
            {
                Hint = Localization.InspectionType,
                DropDownHandler = new WeakReference<IDropDownHandler<InspectionType>>(this),
                ShowIcons = true
            });


            layout.AddView(_buildingView = new DropDownLabelView<BuildingSummary>(Context)
            {
                Hint = Localization.Building,
                DropDownHandler = new WeakReference<IDropDownHandler<BuildingSummary>>(this)

            });



            // Hidden until LoadChecklistView decides from ShowTemplateChecklistPicker. It has no
            // drop-down handler, so picking a checklist triggers no reload.
            layout.AddView(_checklistView = new DropDownLabelView<ChecklistNode>(Context)
            {
                Hint = Localization.Checklist,
                Visibility = ViewStates.Gone
            });



            var dateInputLayout = new CenteredTextInputLayout(Context)
            {
                Hint = Localization.ScheduldOn
            };

            dateInputLayout.AddView(_dateView = new DateTimeEditText(Context));
            _dateView.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, Resource.Drawable.date_picker_icon, 0);

            layout.AddView(dateInputLayout);

            layout.AddView(_instructionsLayout = new CenteredTextInputLayout(Context)
            {
                Hint = Localization.Instructions
            });


            _typeView.SetBackgroundColor(Color.Transparent);
            _buildingView?.SetBackgroundColor(Color.Transparent);
            _checklistView?.SetBackgroundColor(Color.Transparent);
            // LoadData is async void and is not awaited. The view model is assigned before its
            // first await, which BindValidation below depends on, while the views are filled
            // later, when Load completes.
            LoadData();

            BindValidation();

            return layout;
        }

        public override async void OnDestroyView()
        {

            base.OnDestroyView();

            // Saves only when a view model and an inspection exist and the inspection isn't marked
            // deleted; a null view model or inspection becomes true through the ?? and skips the
            // save. Any dismissal other than the negative button, not only Save, ends up here with
            // the current view values.
            if (!(_viewModel?.Inspection?.IsDeleted ?? true))
            {
                var dialog = new SpinningProgressDialog(Context);
                try
                {
                    dialog.Show();
                    MapView();
                    await _viewModel.Save();
                }
                catch (Exception e)
                {
                    ExceptionHelper.HandleException(e, _viewModel, Context);
                }

                // The progress dialog is dismissed after the save attempt, whether it succeeded or
                // its error was handled.
                dialog?.Dismiss();
            }

            // The handler is told on every teardown, with a null id when there is no loaded
            // inspection.
            _handler?.TryGetTarget()?.OnInspectionUpdated(_viewModel?.Inspection?.Id);

        }

        private async void LoadData()
        {
            try
            {
                if (_viewModel == null) _viewModel = IocConfig.Resolve<EditInspectionViewModel>();
                await _viewModel.Load(_inspectionId);
                LoadView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, Context);
                // A failed load is reported and the dialog is closed.
                Dismiss();
            }
        }

        private void MapView()
        {
            // Only fields the view model currently allows editing are copied back; the others keep
            // their loaded values. The type is also left alone when nothing is selected.
            if (_typeView != null && _typeView.SelectedValue.HasValue && _viewModel.CanEditInspectionType())
            {
                _viewModel.Inspection.Type = _typeView.SelectedValue.Value;
            }

            if (_viewModel.CanEditBuilding() && _buildingView != null)
            {
                _viewModel.SelectedBuilding = _buildingView.SelectedValue;
            }

            if (_viewModel.CanEditChecklist() && _checklistView != null)
            {
                _viewModel.SelectedTemplateChecklist = _checklistView.SelectedValue;
            }


            // The scheduled date is always copied, including null when _dateView is null.
            _viewModel.Inspection.ScheduledOn = _dateView?.DateTime;
        }

        private void BindValidation()
        {
            // Each rule is looked up with the enum name as its key and bound to the view that
            // shows its result.
            _viewModel.ValidationRules.Get(ValidationRuleType.BuildingInspectionType.ToString()).BindToView(_typeView);
            _viewModel.ValidationRules.Get(ValidationRuleType.BuildingAssigned.ToString()).BindToView(_buildingView);
            _viewModel.ValidationRules.Get(ValidationRuleType.BuildingInspectionDateSchedulded.ToString()).BindToView(_dateView);
            _viewModel.ValidationRules.Get(ValidationRuleType.BuildingInspectionTemplateChecklist.ToString()).BindToView(_checklistView);
        }

        private void LoadView()
        {

            if (_viewModel == null) return;


            LoadTypeView();
            LoadBuildingView();

            LoadDateView();
            LoadChecklistView();
        }

        private void LoadTypeView()
        {
            if (_typeView == null) return;

            _typeView.Items = _viewModel.AvailableInspectionTypes;
            _typeView.SelectedValue = _viewModel.Inspection.Type;

            // With two or more types and none set, the first one is preselected. With zero or one
            // type, the loaded value stays as it is.
            if (_typeView.SelectedValue == null && _typeView.Items.Count > 1)
            {
                _typeView.SelectedValue = _typeView.Items.First();
            }

            _typeView.Enabled = _viewModel.EnableEditInspectionType();

        }

        private void LoadBuildingView()
        {
            if (_buildingView == null)
                return;

            _buildingView.ListItems = _viewModel.AvailableBuildings;

            // Matches the view model's building against the list entries by StructureId. A
            // building that isn't in the list leaves the view with no selection.
            _buildingView.SelectedValue =
                _buildingView.ListItems.FirstOrDefault(li => li.Value.StructureId == _viewModel.SelectedBuilding?.StructureId)
                    ?.Value;

            _buildingView.Enabled = _viewModel.EnableEditBuilding();

        }

        private void LoadChecklistView()
        {
            if (_checklistView == null) return;
            _checklistView.Visibility = _viewModel.ShowTemplateChecklistPicker()
                ? ViewStates.Visible
                : ViewStates.Gone;
            var availableTemplates = _viewModel.AvailableChecklists();

            // With no templates, the selection is cleared and, only when the picker is visible,
            // the user is told there is no checklist. With exactly one, it is chosen
            // automatically. With two or more, the existing selection is kept.
            if (!availableTemplates.Any())
            {
                _viewModel.SelectedTemplateChecklist = null;
                if (_viewModel.ShowTemplateChecklistPicker())
                {
                    new AlertDialog.Builder(Context)
                        .SetTitle(Localization.NoCheckList)
                        .SetMessage(Localization.NoCheckListMessage)
                        .SetPositiveButton(Localization.Understood, (sender, args) => { })
                        .Show();
                }
            }
            else if (availableTemplates.Count == 1)
            {
                _viewModel.SelectedTemplateChecklist = availableTemplates.First().Value;
            }

            _checklistView.ListItems = availableTemplates;
            // Selects again by Id among the current templates. A selection that isn't in the list
            // shows as empty, and two templates sharing that Id would make SingleOrDefault throw.
            _checklistView.SelectedValue =
                availableTemplates.SingleOrDefault(c => c.Value.Id == _viewModel.SelectedTemplateChecklist?.Id)?.Value;
            _checklistView.Enabled = _viewModel.CanEditChecklist();

        }

        private void LoadDateView()
        {
            if (_dateView != null)
            {
                _dateView.DateTime = _viewModel.Inspection.ScheduledOn;
            }
        }

        public override void OnPositiveClicked()
        {

            // The views are copied into the view model before validation, so the rules check what
            // the user entered. If validation fails, the dialog stays open.
            MapView();

            if (_viewModel.ValidationRules.Validate(true).IsValid)
            {
                // Dismissing leads to OnDestroyView, which does the save.
                Dismiss();
            }

        }

        public override void OnNegativeClicked()
        {
            // Marking the inspection deleted is what makes OnDestroyView skip the save.
            _viewModel.Inspection.IsDeleted = true;
            Dismiss();
        }

        public void OnValueSelected(InspectionType inspectionType, View view)
        {

            // The type is stored first, because the checklist reload reads the available templates
            // from the view model afterwards.
            _viewModel.Inspection.Type = inspectionType;
            LoadChecklistView();
        }

        public void OnValueSelected(BuildingSummary building, View view)
        {
            _viewModel.SelectedBuilding = building;
            // The type list is reloaded after the building is stored. The type it ends up
            // selecting, possibly the preselected first type, is written back before the checklist
            // list is reloaded.
            LoadTypeView();
            if (_typeView.SelectedValue != null)
            {
                _viewModel.Inspection.Type = _typeView.SelectedValue.Value;
            }
            LoadChecklistView();
        }
    }
}
