/*
 * Shows a vertical form of panels built in code (label, information, contacts, elements, subunits,
 * checklist, meters, a duplicate stepper and a delete button) for one structure. The structure id
 * travels in the fragment arguments. After the layout is built, Initialize loads an
 * EditStructureViewModel for that id and fills every panel. OnResume reloads it and refreshes
 * checklist, elements and subunits after the editor activities launched from OnClick return.
 * Clicks, stepper events and template picks call async view-model operations behind dialogs.
 * OnDestroy writes the form into the model, saves it if it validates and notifies the weakly held
 * handler.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.App;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.ViewModel;
using Milanor.Building.App.ViewModel.Building;
using Android.Content;
using Milanor.Building.App.Droid.Components.Meters;
using Milanor.Building.App.Droid.Components.StructureContact;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Structures
{
	public class StructureEditFragment : Fragment, View.IOnClickListener, IStepperButtonHandler, IListItemHandler<int>
	{
		/// <summary>
		/// Read from the arguments in OnCreate. It is -1 when the bundle has no id.
		/// </summary>
		private int _structureId;

		private EditText _labelView;
		private RoomInformationView _roomInformationView;


		private FrameLayout _metersView;

		private PanelView _contactsPanel;
		private PanelView _elementsPanel;
		private PanelView _subunitsPanel;
		private PanelView _metersPanel;
		private PanelView _checkPointsPanel;

		private StepperButton _duplicateButton;
		private Button _deleteButton;

		private SelectableSplitLabelView _checkPointsView;
		private SelectableSplitLabelView _elementsView;
		private StructureListView<Model.Table.Structure> _subunitsView;
		private TitleView _subunitsTitle;
		private ButtonRowView _addSubunitsButton;

		private StructureContactListView _contactsView;

		/// <summary>
		/// Bundle key that New writes and OnCreate reads.
		/// </summary>
		private const string StructureIdParam = "StructureIdParam";

		/// <summary>
		/// Held weakly, so notifications are skipped once the target is collected. The same
		/// reference is handed to the subunit list.
		/// </summary>
		public WeakReference<IStructureHandler> Handler { get; set; }
		public EditStructureViewModel ViewModel { get; private set; }
		/// <summary>
		/// Kept so OnClick can refuse to open a second picker while one is showing, and so the Done
		/// callback can read its checked items.
		/// </summary>
		private ListViewPopupDialog<int> _dialog;

		/// <summary>
		/// Stores the id in Arguments, which survive fragment re-creation. Handler is set on this
		/// instance only and is not put in the bundle.
		/// </summary>
		public static StructureEditFragment New(int structureId, WeakReference<IStructureHandler> handler = null)
		{
			var args = new Bundle();
			args.PutInt(StructureIdParam, structureId);
			return new StructureEditFragment { Arguments = args, Handler = handler };
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			_structureId = Arguments.GetInt(StructureIdParam, -1);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var linearLayout = new LinearLayout(Context)
			{
				Orientation = Orientation.Vertical,
				LayoutTransition = new Android.Animation.LayoutTransition()
			};

			// Keeps the layout transition for panels toggling visibility, but stops animating
			// siblings as a child appears.
			linearLayout.LayoutTransition.DisableTransitionType(Android.Animation.LayoutTransitionType.ChangeAppearing);

			var labelPanelView = new PanelView(Context) { Title = Localization.Label };
			labelPanelView.AddView(_labelView = new EditText(Context) { Hint = Localization.Label, InputType = Android.Text.InputTypes.TextFlagMultiLine });
			linearLayout.AddView(labelPanelView);

			var informationPanelView = new PanelView(Context) { Title = Localization.Information };
			informationPanelView.AddView(_roomInformationView = new RoomInformationView(Context));
			linearLayout.AddView(informationPanelView);

			_contactsPanel = new PanelView(Context) { Title = Localization.Contacts, Visibility = ViewStates.Gone };
			_contactsPanel.AddView(_contactsView = new StructureContactListView(Context));
			// Starts loading contacts at once and does not await it. The panel stays Gone until
			// LoadStructureContactsView allows it.
			_contactsView.LoadDataAsync(_structureId);
			linearLayout.AddView(_contactsPanel);

			_elementsPanel = new PanelView(Context) { Title = Localization.Elements };
			_elementsPanel.AddView(_elementsView = new SelectableSplitLabelView(Context));
			_elementsView.SetOnClickListener(this);

			_elementsPanel.TitleView.ActionIcon.IconResource = Resource.Drawable.ic_outline_info_24px;
			_elementsPanel.TitleView.ActionIcon.SetColorResource(Resource.Color.milanor_primary_red_100);
			_elementsPanel.TitleView.ActionIcon.SetOnClickListener(this);

			linearLayout.AddView(_elementsPanel);

			_subunitsPanel = new PanelView(Context) { Title = Localization.Subunits };
			_subunitsPanel.AddView(_subunitsView = new StructureListView<Model.Table.Structure>(Context) { StructureHandler = Handler });
			_subunitsPanel.AddView(_addSubunitsButton = new ButtonRowView(Context) { Text = string.Format(Localization.AddItem, Localization.Subunit), IconResource = Resource.Drawable.ic_add_black_24dp });
			_subunitsPanel.SetOnClickListener(this);

			_subunitsPanel.TitleView.ActionIcon.IconResource = Resource.Drawable.ic_substitute_structure_24px;
			_subunitsPanel.TitleView.ActionIcon.SetColorResource(Resource.Color.milanor_primary_red_100);
			_subunitsPanel.TitleView.ActionIcon.SetOnClickListener(this);

			_subunitsTitle = _subunitsPanel.TitleView;
			// The title itself takes no clicks. Its action icon gets the listener instead.
			_subunitsTitle.Clickable = false;
			_subunitsTitle.SetActionTextColorResource(Resource.Color.milanor_primary_red_100);

			_addSubunitsButton.SetOnClickListener(this);

			linearLayout.AddView(_subunitsPanel);

			_checkPointsPanel = new PanelView(Context) { Title = Localization.Checklist };
			_checkPointsPanel.AddView(_checkPointsView = new SelectableSplitLabelView(Context));
			_checkPointsView.SetOnClickListener(this);

			_checkPointsPanel.TitleView.ActionIcon.IconResource = Resource.Drawable.ic_outline_info_24px;
			_checkPointsPanel.TitleView.ActionIcon.SetColorResource(Resource.Color.milanor_primary_red_100);
			_checkPointsPanel.TitleView.ActionIcon.SetOnClickListener(this);

			linearLayout.AddView(_checkPointsPanel);

			_metersPanel = new PanelView(Context) { Title = Localization.Meters, Visibility = ViewStates.Gone };
			// A generated id is needed because the meters fragment is placed into this container
			// by id through ChildFragmentManager.Replace.
			_metersPanel.AddView(_metersView = new FrameLayout(Context) { Id = View.GenerateViewId() });

			linearLayout.AddView(_metersPanel);

			// The stepper starts at 1 with a minimum of 1, so a duplicate request is always for at
			// least one copy. It reports through a weak reference to this fragment.
			linearLayout.AddView(_duplicateButton = new StepperButton(Context) { Count = 1, MinValue = 1, StepperButtonHandler = new WeakReference<IStepperButtonHandler>(this) });
			linearLayout.AddView(_deleteButton = new Button(Context) { Visibility = ViewStates.Gone });
			_deleteButton.SetTextColor(Context.GetColorCompat(Resource.Color.milanor_primary_orange_90));
			_deleteButton.SetOnClickListener(this);

			// Initialize is async void, so this method returns the layout before the data is
			// loaded. The panels are filled once loading finishes.
			Initialize();

			return linearLayout;
		}

		public override void OnResume()
		{
			base.OnResume();
			// Also runs on first display, so data is loaded here as well as in Initialize.
			OnCheckpointsUpdated();
		}

		/// <summary>
		/// Returns true when there is no view model, no structure, or the structure is deleted,
		/// because the null-conditional comparison with false fails in all three cases. Otherwise
		/// it first copies the form into the model, which has that side effect, so validation sees
		/// the current text.
		/// </summary>
		public bool IsValid()
		{
			if (ViewModel?.Structure?.IsDeleted == false)
			{
				MapView();
				return ViewModel.Validate().IsValid;
			}

			return true;
		}

		/// <summary>
		/// A structure that is not deleted and fails validation is neither saved nor reported. A
		/// deleted one is only reported. Both paths read Id.Value.
		/// </summary>
		public override void OnDestroy()
		{
			if (ViewModel?.Structure != null)
			{
				if (!ViewModel.Structure.IsDeleted)
				{
					if (IsValid())
					{
						ViewModel.Save();
						Handler?.TryGetTarget()?.OnStructureUpdated(ViewModel.Structure.Id.Value);
					}
				}
				else
				{
					Handler?.TryGetTarget()?.OnStructureUpdated(ViewModel.Structure.Id.Value);
				}
			}

			base.OnDestroy();
		}

		#region Data
		/// <summary>
		/// Being async void, failures cannot reach a caller. They are handled here, and the hosting
		/// activity is closed.
		/// </summary>
		async void Initialize()
		{
			try
			{
				await LoadData();
				LoadView();
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);

				Activity.Finish();
			}
		}

		/// <summary>
		/// Refreshes only the three panels whose data the launched editor activities can change.
		/// </summary>
		async void OnCheckpointsUpdated()
		{
			try
			{
				await LoadData();
				LoadCheckPointsView();
				LoadElementsView();
				LoadSubunitsView();
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);

				Activity.Finish();
			}
		}
		#endregion

		#region View
		/// <summary>
		/// The view model is resolved once and reused. Load runs on every call and reloads the same
		/// id.
		/// </summary>
		private async Task LoadData()
		{
			if (ViewModel == null) ViewModel = IocConfig.Resolve<EditStructureViewModel>();
			await ViewModel.Load(_structureId);
		}

		/// <summary>
		/// Writes the raw text into string-valued properties, leaving parsing to the model and its
		/// validation rules.
		/// </summary>
		private void MapView()
		{
			ViewModel.Structure.Label = _labelView.Text;
			ViewModel.Structure.SurfaceAreaStringValue = _roomInformationView.SurfaceAreaView.Text;
			ViewModel.Structure.NumberOfRoomsStringValue = _roomInformationView.RoomsNumberView.Text;
		}

		private void LoadView()
		{
			if (View == null || ViewModel?.Structure == null) return;

			// The toolbar title is set only when the host is a StructureEditActivity.
			if (Activity is StructureEditActivity structureEditActivity)
				structureEditActivity.Toolbar.Title = ViewModel.Title;

			LoadLabelView();
			LoadMetersView();
			LoadStructureContactsView();
			LoadCheckPointsView();
			LoadElementsView();
			LoadSubunitsView();
			LoadButtonsView();
		}

		private void LoadLabelView()
		{
			if (_labelView != null)
				_labelView.Text = ViewModel.Structure.Label;

			if (_roomInformationView != null)
			{
				_roomInformationView.SurfaceAreaView.Text = ViewModel.Structure.SurfaceArea?.ToString();
				_roomInformationView.SurfaceAreaUnitType.Text = ViewModel.SurfaceAreaUnitType;

				// The rooms field is hidden by default and shown only for Storage or Parking
				// structures.
				_roomInformationView.RoomsNumberLayout.Visibility = ViewStates.Gone;
				if (ViewModel.Structure.Type == StructureType.Storage ||
				    ViewModel.Structure.Type == StructureType.Parking)
				{
					_roomInformationView.RoomsNumberView.Text = ViewModel.Structure.NumberOfRooms?.ToString();
					_roomInformationView.RoomsNumberLayout.Visibility = ViewStates.Visible;
				}

				// Looks up rules by the enum name and attaches them to the two input fields.
				ViewModel.ValidationRules.Get(ValidationRuleType.SurfaceArea.ToString()).BindToView(_roomInformationView.SurfaceAreaView);
				ViewModel.ValidationRules.Get(ValidationRuleType.NumberOfRooms.ToString()).BindToView(_roomInformationView.RoomsNumberView);
			}
		}

		private void LoadStructureContactsView()
		{
			// Shown only when the model allows both showing and viewing contacts. Nothing here
			// hides the panel again.
			if (_contactsPanel != null && ViewModel.ShowStructureContactList() && ViewModel.CanViewContacts)
			{
				_contactsPanel.Visibility = ViewStates.Visible;
				_contactsView.IsEditable = ViewModel.CanEditContacts;
			}
		}

		private void LoadCheckPointsView()
		{
			if (_checkPointsView != null)
			{
				_checkPointsView.LeftText = ViewModel.CheckPointsDescription;
			}
		}

		private void LoadElementsView()
		{
			if (_elementsPanel != null && _elementsView != null)
			{
				_elementsPanel.Visibility = ViewModel.ShowElementsList ? ViewStates.Visible : ViewStates.Gone;
				_elementsView.LeftText = ViewModel.ElementsDescription;
			}
		}

		private void LoadSubunitsView()
		{
			if (_subunitsPanel != null && _subunitsView != null)
			{
				_subunitsPanel.Visibility = ViewModel.ShowSubUnitsList ? ViewStates.Visible : ViewStates.Gone;
				_subunitsView.Structures = ViewModel.SubUnits;
			}
		}

		private void LoadMetersView()
		{
			// Skips the transaction when the fragment is removing or detached. Replace leaves a
			// single meters fragment even if this runs again.
			if (ViewModel.ShowMeterList() && _metersView != null && Context != null && !IsRemoving && !IsDetached)
			{
				_metersPanel.Visibility = ViewStates.Visible;

				// Assumes BuildingStructureId has a value.
				var meterListFragment = MetersFragment.New(ViewModel.Structure.BuildingStructureId.Value, ViewModel.Structure.Id);
				meterListFragment.CanAddMeters = true;

				ChildFragmentManager
					.BeginTransaction()
					.Replace(_metersView.Id, meterListFragment)
					.Commit();
			}
		}

		private void LoadButtonsView()
		{
			// The duplicate button's text follows the current stepper count.
			if (_duplicateButton != null) _duplicateButton.Text = GetDuplicateMessage(_duplicateButton.Count);
			if (_deleteButton != null) _deleteButton.Text = string.Format(Localization.DeleteItem, ViewModel.Structure?.Label);
		}

		private void DuplicateStructure(int count)
		{
			new AlertDialog.Builder(Context)
				.SetTitle(Localization.AreYouSure)
				.SetMessage(GetDuplicateMessage(count))
				.SetPositiveButton(Localization.OK, (sender, args) => ConfirmDuplicateStructure(count))
				.SetNegativeButton(Localization.Cancel, (sender, args) => { })
				.Show();
		}

		/// <summary>
		/// Returns null until the stepper exists. A count of 1 uses the single-copy text. A count
		/// of 3 goes into the N-copies format together with the label.
		/// </summary>
		private string GetDuplicateMessage(int count)
		{
			if (_duplicateButton == null) return null;

			return count == 1
				? string.Format(Localization.CreateCopyOfStructure, ViewModel.Structure?.Label)
				: string.Format(Localization.CreateNCopiesOfStructure, count, ViewModel.Structure?.Label);
		}

		/// <summary>
		/// When validation fails, nothing is duplicated and the screen stays open. Success or an
		/// error leaves the screen via back press. Dismiss sits after the try/catch so it runs on
		/// every path.
		/// </summary>
		private async void ConfirmDuplicateStructure(int count)
		{
			var progressDialog = new SpinningProgressDialog(Context);
			progressDialog.Show();
			try
			{
				if (IsValid())
				{
					await ViewModel.DuplicateStructure(count);
					Activity?.OnBackPressed();
				}
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);

				Activity?.OnBackPressed();
			}
			progressDialog.Dismiss();
		}

		/// <summary>
		/// Fetches the delete summary first, because the confirmation message is built from it.
		/// </summary>
		public async void DeleteStructure()
		{
			try
			{
				var deleteSummary = await ViewModel.GetDeleteStructureSummary();

				new AlertDialog.Builder(Context)
					.SetTitle(string.Format(Localization.DeleteItem, ViewModel.Title))
					.SetMessage(deleteSummary.GetDeleteMessage())
					.SetPositiveButton(Localization.Delete, ConfirmDeleteStructure)
					.SetNegativeButton(Localization.Cancel, (sender, args) => { })
					.Show();
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}
		}

		/// <summary>
		/// The flag is set only after deletion succeeds. It makes OnDestroy skip saving and IsValid
		/// return true.
		/// </summary>
		private async void ConfirmDeleteStructure(object sender, DialogClickEventArgs dialogClickEventArgs)
		{
			try
			{
				await ViewModel.DeleteStructure();
				ViewModel.Structure.IsDeleted = true;

				Activity?.OnBackPressed();
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Dispatches by comparing the clicked view with the stored views.
		/// </summary>
		public void OnClick(View v)
		{
			if (v == _checkPointsView)
			{				
				StartActivity(StructureCheckPointsEditActivity.New(Context, _structureId));
			}
			else if (v == _elementsView)
			{
				StartActivity(StructureElementsEditActivity.New(Context, _structureId, null));
			}
			else if (v == _deleteButton)
			{
				DeleteStructure();
			}
			else if (v == _addSubunitsButton && _dialog?.Dialog?.IsShowing != true)
			{
				// In SingleAndMulti mode a single tap reaches OnItemSelect through the explicit
				// interface, while Done passes the dialog's checked items to OnSelectMultiple.
				_dialog = new ListViewPopupDialog<int>(ViewModel.SubUnitTemplates, new WeakReference<IListItemHandler<int>>(this))
					.SetDismissOnSelect(true)
					.SetSelectionMode(SelectionMode.SingleAndMulti)
					.SetPositiveButton(Localization.Done, (sender, args) => { OnSelectMultiple(_dialog.CheckedItems); });
				_dialog.Show(FragmentManager, "dialog");
			}
			else if (v == _checkPointsPanel.TitleView.ActionIcon)
				new AlertDialog.Builder(Context)
					.SetMessage(string.Format(Localization.CheckpointsInformation))
					.SetPositiveButton(Localization.OK, (sender, args) => { })
					.Show();
			else if (v == _elementsPanel.TitleView.ActionIcon)
				new AlertDialog.Builder(Context)
					.SetMessage(string.Format(Localization.ElementsInformation))
					.SetPositiveButton(Localization.OK, (sender, args) => { })
					.Show();
		}

		/// <summary>
		/// A count change only relabels the button. A submitted count asks for confirmation before
		/// duplicating.
		/// </summary>
		public void OnValueChanged(int count)
		{
			LoadButtonsView();
		}

		public void OnValueSubmitted(int count)
		{
			DuplicateStructure(count);
		}

		/// <summary>
		/// Adds one child structure from the chosen template, then refreshes the subunit list. The
		/// spinner is dismissed whether or not adding fails.
		/// </summary>
		protected virtual async void OnItemSelect(int templateStructureId)
		{
			var dialog = new SpinningProgressDialog(Context);

			try
			{
				dialog.Show();

				await ViewModel.AddChildStructureAsync(templateStructureId);
				LoadSubunitsView();
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}

			dialog.Dismiss();
		}

		/// <summary>
		/// Adds children for all checked template ids in one call.
		/// </summary>
		private async void OnSelectMultiple(IEnumerable<int> templateStructureIds)
		{
			var dialog = new SpinningProgressDialog(Context);

			try
			{
				dialog.Show();

				await ViewModel.AddMultipleChildStructuresAsync(templateStructureIds.ToArray());
				LoadSubunitsView();
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}

			dialog.Dismiss();
		}

		/// <summary>
		/// Forwards to the protected virtual method so subclasses can override the selection
		/// behaviour.
		/// </summary>
		void IListItemHandler<int>.OnItemSelect(int value) => OnItemSelect(value);
		#endregion
	}
}
