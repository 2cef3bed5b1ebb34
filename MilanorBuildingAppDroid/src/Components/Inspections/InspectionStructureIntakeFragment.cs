/*
 * Builds and runs the intake screen for one structure within an inspection. OnCreateView assembles
 * the whole view tree in code, then Initialize loads the view model asynchronously and fills each
 * panel from it. Edits to temperature, weather and comment are copied back by MapView and saved
 * whenever the fragment pauses with loaded data. Child structures open as new instances of this
 * same fragment on the back stack; each child keeps a weak reference to its parent and calls
 * OnStructureUpdated after saving, so the parent reloads. Popup menus, dialogs, the stepper and
 * child views all report back through the interface callbacks this class implements.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Animation;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Characteristics;
using Milanor.Building.App.Droid.Components.Inspections.Evaluation;
using Milanor.Building.App.Droid.Components.Multimedia;
using Milanor.Building.App.Droid.Components.StructureContact;
using Milanor.Building.App.Droid.Components.Structures;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using Google.Android.Material.TextField;

namespace Milanor.Building.App.Droid.Components.Inspections
{
	/// <summary>
	/// Child views and dialogs receive this fragment as their handler, mostly through
	/// WeakReference, so they do not keep the fragment alive.
	/// </summary>
	public class InspectionStructureIntakeFragment : AndroidX.Fragment.App.Fragment, IDirectIssueHandler, IIssueEditHandler, IStructureHandler, IStructureInfoHandler, IIntakeStructureHandler, IStepperButtonHandler, IListItemHandler<int>, View.IOnClickListener, PopupMenu.IOnMenuItemClickListener
	{
		/// <summary>
		/// Bundle keys for the two ids. They are written in New and read back in OnCreate.
		/// </summary>
		private const string InspectionIdParam = "InspectionIdParam";
		private const string StructureIdParam = "StructureIdParam";
		/// <summary>
		/// Group ids for the three popup menus. OnMenuItemClick switches on item.GroupId to tell
		/// which popup produced a click, and reads the item id as either an enum value or a list
		/// index.
		/// </summary>
		private const int TemperatureMenuId = 0;
		private const int WeatherMenuId = 1;
		private const int BuildingLayerMenuId = 2;

		private int _inspectionId;
		private int _structureId;

		private LinearLayout _layout;
		private ProgressBar _progress;
		private StructureInfoView _structureInfoView;
		private PanelView _inspectionDetailsPanel;
		private PanelView _conditionsPanel;
		private IconView _temperatureIconHelper;
		private IconView _weatherIconHelper;
		private EditText _temperatureView;
		private EditText _weatherView;
		private CenteredTextInputEditText _commentView;
		private CharacteristicsDetailView _characteristicsView;
		private CharacteristicsDetailView _parentStructureCharacteristicsView;
		private DirectIssueListComponent _directIssueView;
		private StructureContactListView _structureContactsView;
		private CenteredTextInputLayout _scheduledOnLayout;
		private EditText _scheduledOnView;
		private TextInputLayout _instructionsLayout;
		private EditText _instructionsView;
		private LinearLayout _structuresLayout;
		private StepperButton _duplicateButton;

		/// <summary>
		/// Stays null until LoadData resolves it. The same instance is then reused on every reload,
		/// and OnPause checks it for null before saving.
		/// </summary>
		private InspectionStructureIntakeViewModel ViewModel { get; set; }

		/// <summary>
		/// Set only by New and not stored in the arguments bundle, so a fragment the framework
		/// recreates has no handler. All uses go through ?. for that reason.
		/// </summary>
		protected System.WeakReference<IIntakeStructureHandler> Handler { get; set; }

		/// <summary>
		/// The ids go into Arguments so they survive recreation. For example, New(5, 12, handler)
		/// produces a fragment that reads back inspection 5 and structure 12.
		/// </summary>
		public static InspectionStructureIntakeFragment New(int inspectionId, int structureId, System.WeakReference<IIntakeStructureHandler> handler = null)
		{
			var bundle = new Bundle();
			bundle.PutInt(InspectionIdParam, inspectionId);
			bundle.PutInt(StructureIdParam, structureId);

			return new InspectionStructureIntakeFragment
			{
				Arguments = bundle,
				Handler = handler
			};
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Bundle.GetInt returns 0 for a missing key, so a fragment created without New loads
			// ids 0.
			_inspectionId = Arguments.GetInt(InspectionIdParam);
			_structureId = Arguments.GetInt(StructureIdParam);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			Context.HideKeyboard();

			var root = inflater.Inflate(Resource.Layout.fragment_inspection_structure_intake, container, false);

			_layout = root.FindViewById<LinearLayout>(Resource.Id.layout);
			// Animates panel size changes when children are later shown or hidden, for example the
			// details panel or the stepper.
			_layout.LayoutTransition.EnableTransitionType(LayoutTransitionType.Changing);
			// With a focusable parent and BeforeDescendants, the container takes focus first, so
			// no edit text grabs focus and opens the keyboard when the screen appears.
			_layout.Focusable = true;
			_layout.FocusableInTouchMode = true;
			_layout.DescendantFocusability = DescendantFocusability.BeforeDescendants;

			var infoPanel = new PanelView(Context)
			{
				ShowTitle = false,
				ShowSubTitle = false
			};
			infoPanel.AddView(_structureInfoView = new StructureInfoView(Context)
			{
				StructureInfoHandler = new System.WeakReference<IStructureInfoHandler>(this)
			});
			_layout.AddView(infoPanel);

			//Inspection details 
			_inspectionDetailsPanel = new PanelView(Context)
			{
				Title = Localization.InspectionDetails,
				Visibility = ViewStates.Gone
			};
			_inspectionDetailsPanel.AddView(_structureContactsView = new StructureContactListView(Context)
			{ 
				IsEditable = false,
				DisplayLast = true
			});
			// Not awaited. The contact list fills itself independently of the view model load.
			_structureContactsView.LoadDataAsync(_structureId);
			_inspectionDetailsPanel.AddView(_scheduledOnLayout = new CenteredTextInputLayout(Context)
			{
				Hint = Localization.ScheduldOn,
				Visibility = ViewStates.Gone
			});
			_scheduledOnLayout.SetPadding(null, Resources.PaddingMedium(), null, null);
			_scheduledOnLayout.AddView(_scheduledOnView = new CenteredTextInputEditText(Context)
			{
				Enabled = false
			});
			_inspectionDetailsPanel.AddView(_instructionsLayout = new CenteredTextInputLayout(Context)
			{
				Hint = Localization.Instructions,
				Visibility = ViewStates.Gone
			});
			_instructionsLayout.AddView(_instructionsView = new CenteredTextInputEditText(Context)
			{
				Enabled = false,
				Background = null
			});
			_layout.AddView(_inspectionDetailsPanel);

			// Conditions
			_layout.AddView(_conditionsPanel = new PanelView(Context)
			{
				Title = Localization.Conditions
			});
			var temperatureFrame = new FrameLayout(Context);
			var temperatureLayout = new CenteredTextInputLayout(Context)
			{
				Hint = Localization.Temperature
			};
			temperatureLayout.AddView(_temperatureView = new CenteredTextInputEditText(Context));
			temperatureFrame.AddView(temperatureLayout);
			// A small arrow placed over the right edge of the temperature field works as a
			// drop-down trigger. Its click is handled in OnClick, which builds the temperature
			// popup.
			temperatureFrame.AddView(_temperatureIconHelper = new IconView(Context)
			{
				IconResource = Resource.Drawable.ic_arrow_bottom,
				LayoutParameters = new FrameLayout.LayoutParams(Resources.GetDimensionPixelSize(Resource.Dimension.tiny_icon_size), Resources.GetDimensionPixelSize(Resource.Dimension.tiny_icon_size))
				{
					Gravity = GravityFlags.Right,
				}
			});
			_temperatureIconHelper.SetMargins(null, null, Resources.MarginSmall(), null);
			_temperatureIconHelper.SetOnClickListener(this);
			_conditionsPanel.AddView(temperatureFrame);
			var weatherFrame = new FrameLayout(Context);
			var weatherLayout = new CenteredTextInputLayout(Context)
			{
				Hint = Localization.Weather
			};
			weatherLayout.AddView(_weatherView = new CenteredTextInputEditText(Context)
			{
				Background = null
			});
			weatherFrame.AddView(weatherLayout);
			weatherFrame.AddView(_weatherIconHelper = new IconView(Context)
			{
				IconResource = Resource.Drawable.ic_arrow_bottom,
				LayoutParameters = new FrameLayout.LayoutParams(Resources.GetDimensionPixelSize(Resource.Dimension.tiny_icon_size), Resources.GetDimensionPixelSize(Resource.Dimension.tiny_icon_size))
				{
					Gravity = GravityFlags.Right,
				}
			});
			_weatherIconHelper.SetMargins(null, null, Resources.MarginSmall(), null);
			_weatherIconHelper.SetOnClickListener(this);
			_conditionsPanel.AddView(weatherFrame);

			// Comment
			var commentPanel = new PanelView(Context)
			{
				Title = Localization.InspectionComment
			};
			var commentLayout = new CenteredTextInputLayout(Context)
			{
				Hint = Localization.Comment
			};
			commentLayout.AddView(_commentView = new CenteredTextInputEditText(Context)
			{
				Background = null,
				InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagCapSentences
			});
			commentPanel.AddView(commentLayout);
			_layout.AddView(commentPanel);

			// SiteCharacteristics
			_layout.AddView(_parentStructureCharacteristicsView = new CharacteristicsDetailView(Context)
			{
				Title = Localization.SiteCharacteristics
			});
			// Shows characteristics of the current structure. The site view above only receives
			// its StructureId later, in LoadRootStructureCharacteristicsView, and only when the
			// view model asks for it.
			_layout.AddView(_characteristicsView = new CharacteristicsDetailView(Context)
			{
				StructureId = _structureId
			});

			// Multimedia
			var mediaPanel = new PanelView(Context)
			{
				Title = Localization.Media
			};
			// A generated id is needed because ChildFragmentManager.Replace places the media
			// fragment into a container identified by id.
			var mediaContainer = new FrameLayout(Context)
			{
				Id = View.GenerateViewId()
			};
			mediaPanel.AddView(mediaContainer);
			_layout.AddView(mediaPanel);
			ChildFragmentManager.BeginTransaction()
					.Replace(mediaContainer.Id, MultimediaFragment.New(_structureId, null, null)).Commit();

			// Direct issues
			_layout.AddView(_directIssueView = new DirectIssueListComponent(Context)
			{
				Title = Localization.Issues,
				LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
				{
					BottomMargin = Resources.MarginMedium()
				},
				IssueHandler = new System.WeakReference<IDirectIssueHandler>(this)
			});
			// Turns off the divider after the last issue, but only when the list's first
			// decoration is a DividerListItemDecoration.
			var divider = _directIssueView.ItemDecorationCount > 0 ? _directIssueView.GetItemDecorationAt(0) as DividerListItemDecoration : null;
			if (divider != null) divider.DisplayLast = false;

			// Structures
			_layout.AddView(_structuresLayout = new LinearLayout(Context)
			{
				Orientation = Orientation.Vertical,
				LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
			});

			// Duplicate structure
			_layout.AddView(_duplicateButton = new StepperButton(Context)
			{
				Visibility = ViewStates.Gone,
				Count = 1,
				MinValue = 1,
				StepperButtonHandler = new System.WeakReference<IStepperButtonHandler>(this)
			});

			_progress = root.FindViewById<ProgressBar>(Resource.Id.progress);
			// The spinner stays visible until LoadView runs or Initialize catches an error.
			_progress.Visibility = ViewStates.Visible;

			// This is an async void call, so OnCreateView returns the empty panels before any data
			// arrives.
			Initialize();

			return root;
		}
		public override void OnPause()
		{
			// Fire-and-forget save. Save catches its own exceptions, so nothing escapes into the
			// lifecycle call.
			if (ViewModel?.Inspection != null && ViewModel?.Structure != null) { _ = Save(); }
			base.OnPause();
		}
		/// <summary>
		/// Exceptions are caught here because an async void method has no caller to observe them.
		/// On failure only the spinner is hidden, and the panels stay empty.
		/// </summary>
		private async void Initialize()
		{
			try
			{
				await LoadData();
				LoadView();
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
				_progress.Visibility = ViewStates.Gone;
			}
		}
		/// <summary>
		/// Also called by OnStructureUpdated to refresh data after a child structure changes.
		/// </summary>
		private async Task LoadData()
		{
			if (ViewModel == null)
				ViewModel = IocConfig.Resolve<InspectionStructureIntakeViewModel>();
			await ViewModel.Load(_inspectionId, _structureId);
		}
		private async Task Save()
		{
			try
			{
				// A structure flagged IsDeleted is neither mapped nor saved, but the parent is
				// still notified with its id.
				if (!ViewModel.Structure.IsDeleted)
				{
					MapView();
					await ViewModel.Save();
				}
				// The parent fragment, if it is still alive, reloads its data, structure list and
				// title.
				Handler?.TryGetTarget()?.OnStructureUpdated(ViewModel.Structure.Id.Value);
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}
		}
		/// <summary>
		/// Copies only the three free-text fields. Label, reference and address edits are written
		/// straight onto ViewModel.Structure by the dialogs in EditStructure.
		/// </summary>
		private void MapView()
		{
			ViewModel.Inspection.Weather = _weatherView.Text;
			ViewModel.Inspection.Temperature = _temperatureView.Text;
			ViewModel.StructureInspectionComment = _commentView.Text;
		}
		private void LoadView()
		{
			// The awaited load may finish after the view is destroyed or the fragment is detached,
			// so nothing is filled in that case.
			if (_layout != null && Context != null)
			{
				_progress.Visibility = ViewStates.Gone;
				LoadTitleView();
				LoadStructureInfoView();
				LoadInspectionDetailsView();
				LoadConditionsView();
				LoadCommentsView();
				LoadRootStructureCharacteristicsView();
				LoadStructuresView();
				LoadDuplicateView();
				LoadDirectIssueView();
			}
		}
		private void LoadTitleView()
		{
			((IntakeInspectionActivity)Activity).SetTitle(ViewModel.Title);
		}
		private void LoadStructureInfoView()
		{
			_structureInfoView.Structure = ViewModel.Structure;
			_structureInfoView.Address = ViewModel.StructureAddress;
			_structureInfoView.AllowDelete = ViewModel.AllowDelete;
		}
		private void LoadInspectionDetailsView()
		{
			_inspectionDetailsPanel.Visibility = ViewModel.ShowDetailsAndConditionsBlock ? ViewStates.Visible : ViewStates.Gone;

			_scheduledOnLayout.Visibility = ViewModel.Inspection.ScheduledOn.HasValue ? ViewStates.Visible : ViewStates.Gone;
			// "g" formats with the current culture's short date plus short time pattern.
			_scheduledOnView.Text = ViewModel.Inspection.ScheduledOn.HasValue ? ViewModel.Inspection.ScheduledOn.Value.ToString("g") : null;

			_instructionsLayout.Visibility = (string.IsNullOrEmpty(ViewModel.Inspection.Instructions)) ? ViewStates.Gone : ViewStates.Visible;
			_instructionsView.Text = ViewModel.Inspection.Instructions;
			// Instructions is the last field in the panel. When it is hidden, the scheduled-on
			// field becomes the last one and loses its background.
			if (_instructionsLayout.Visibility != ViewStates.Visible)
				_scheduledOnView.Background = null;
		}
		private void LoadConditionsView()
		{
			_conditionsPanel.Visibility = ViewModel.ShowDetailsAndConditionsBlock ? ViewStates.Visible : ViewStates.Gone;
			_temperatureView.Text = ViewModel.Inspection.Temperature;
			_weatherView.Text = ViewModel.Inspection.Weather;
		}
		private void LoadCommentsView()
		{
			_commentView.Text = ViewModel.StructureInspectionComment;
		}
		private void LoadRootStructureCharacteristicsView()
		{
			if (ViewModel.ShowParentStructureCharacteristics)
			{
				// Assumes ParentStructureId has a value whenever
				// ShowParentStructureCharacteristics is true; otherwise .Value throws.
				_parentStructureCharacteristicsView.StructureId = ViewModel.Structure.ParentStructureId.Value;
			}
		}
		private void LoadStructuresView()
		{
			// The list is rebuilt from scratch on every call, so a reload after an add or update
			// does not duplicate headers.
			_structuresLayout.RemoveAllViews();
			if (!ViewModel.StructureGroups.Any()) return;

			foreach (var structureGroup in ViewModel.StructureGroups)
			{
				var header = new LinearLayout(Context)
				{
					LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
				};
				// The title's weight of 1 fills the remaining width, which pushes the optional add
				// button to the right end of the header.
				header.SetPadding(null, null, Resources.PaddingLarge(), null);
				header.AddView(new SubTitleView(Context)
				{
					Text = structureGroup.Title,
					LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 1.0f)
				});
				_structuresLayout.AddView(header);

				if (structureGroup.AllowAdd)
				{
					// The button carries the group's child type and templates. OnClick reads these
					// back to choose between the building dialog, the layer popup and the template
					// list.
					var button = new AddStructureByTemplateButton(Context)
					{
						AddChildOfType = structureGroup.AddChildOfType,
						StructureTemplates = structureGroup.StructureTemplates
					};
					button.SetOnClickListener(this);
					header.AddView(button);
				}
				// A group with no structures shows only its header, plus the add button when
				// allowed.
				if (structureGroup.Structures.Any())
				{
					var structuresPanel = new PanelView(Context)
					{
						ShowTitle = false,
						ShowSubTitle = false
					};
					// Selecting a structure calls OnStructureSelected through the weak handler.
					structuresPanel.AddView(new StructureListView<Model.Table.Structure>(Context)
					{
						DisplayFinalDivider  = false,
						StructureHandler = new System.WeakReference<IStructureHandler>(this),
						Structures = structureGroup.Structures
					});
					_structuresLayout.AddView(structuresPanel);
				}
			}
		}
		private void LoadDuplicateView()
		{
			_duplicateButton.Visibility = ViewModel.AllowDuplicate ? ViewStates.Visible : ViewStates.Gone;
			// The label follows the stepper's current count, so it is rebuilt on every
			// OnValueChanged.
			_duplicateButton.Text = GetDuplicateMessage(_duplicateButton.Count);
		}
		private void LoadDirectIssueView()
		{
			_directIssueView.Load(_inspectionId, _structureId);
		}

		#region IDirectIssueHandler

		public void SelectDirectIssue(int issueId, bool isNew)
		{
			// The edit fragment reports back through OnIssueUpdated or OnIssueDeleted, and both
			// simply reload the issue list.
			IssueEditFragment.DisplayAt(ParentFragmentManager, View, issueId, isNew, inspectionId: _inspectionId, handler: this);
		}

		#endregion
 
		#region IIssueEditHandler

		public void OnIssueUpdated(int? id)
		{
			LoadDirectIssueView();
		}

		public void OnIssueDeleted(int? id)
		{
			LoadDirectIssueView();
		}

		#endregion

		#region IStructureHandler

		/// <summary>
		/// Nothing is awaited here, so the transaction commits synchronously. The child is added
		/// into the container whose id is this fragment's root view id, with a back stack entry so
		/// Back returns here. Passing this as handler lets the child's save refresh this list.
		/// </summary>
		public async Task OnStructureSelected(int structureId)
		{
			_ = ParentFragmentManager.BeginTransaction()
				.SetCustomAnimations(Resource.Animation.frame_enter_right, 0,0, Resource.Animation.frame_exit_right)
				.Add(View.Id, New(_inspectionId, structureId, new System.WeakReference<IIntakeStructureHandler>(this)))
				.AddToBackStack(null)
				.Commit();
		}

		#endregion

		#region IIntakeStructureHandler

		/// <summary>
		/// Refreshes only the structure list and the title after the reload. Fields the user is
		/// editing here are not overwritten.
		/// </summary>
		public async void OnStructureUpdated(int structureId)
		{
			try
			{
				await LoadData();
				LoadStructuresView();
				LoadTitleView();
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}
		}

		#endregion

		#region IStructureInfoHandler

		public void EditStructure()
		{
			// When address editing is allowed, the dialog edits reference and address and saves at
			// once. Otherwise only the label is edited, and that path does not call Save itself.
			if (ViewModel.AllowEditAddress)
			{
				var dialog = new BuildingInfoEditDialog(Context);
				_ = dialog.SetBuildingAddress(ViewModel.StructureAddress)
					.SetStructureType(ViewModel.Structure.Type)
					.SetBuildingReference(ViewModel.Structure.Reference)
					.SetTitle(Localization.Edit)
					.SetPositiveButton(Localization.OK, async (sender, args) =>
					{
						ViewModel.Structure.Reference = dialog.BuildingReference;
						dialog.MapBuildingAddresss();
						// Saves before refreshing so the info view shows what was stored. Save
						// also notifies this fragment's own parent.
						await Save();
						LoadStructureInfoView();
					})
					.SetNegativeButton(Localization.Cancel, (Android.Content.IDialogInterfaceOnClickListener)null)
					.Show();
			}
			else
			{
				var dialog = new InputDialog(Context);
				_ = dialog.SetHint(Localization.Label)
					.SetText(ViewModel.Structure.Label)
					.SetTitle(Localization.Edit)
					.SetPositiveButton(Localization.OK, (sender, args) =>
					{
						ViewModel.Structure.Label = dialog.Text;
						LoadStructureInfoView();
					})
					.SetNegativeButton(Localization.Cancel, (Android.Content.IDialogInterfaceOnClickListener)null)
					.Show();
			}
		}

		/// <summary>
		/// A count of 1 uses the singular text. A count of 3 formats the plural text with 3 and the
		/// structure label; a null structure gives an empty label.
		/// </summary>
		private string GetDuplicateMessage(int count)
		{
			return count == 1 ? 
				string.Format(Localization.CreateCopyOfStructure, ViewModel.Structure?.Label) : 
				string.Format(Localization.CreateNCopiesOfStructure, count, ViewModel.Structure?.Label);
		}

		#endregion

		#region IStepperButtonHandler

		public void OnValueChanged(int count)
		{
			LoadDuplicateView();
		}

		/// <summary>
		/// Submitting the stepper does not duplicate directly; it first asks for confirmation.
		/// </summary>
		public void OnValueSubmitted(int count)
		{
			DuplicateStructure(count);
		}

		private void DuplicateStructure(int count)
		{
			_ = new AlertDialog.Builder(Context)
			.SetTitle(Localization.AreYouSure)
			.SetMessage(GetDuplicateMessage(count))
			.SetPositiveButton(Localization.OK, (sender, args) => ConfirmDuplicateStructure(count))
			.SetNegativeButton(Localization.Cancel, (sender, args) => { })
			.Show();
		}

		/// <summary>
		/// Pending edits are saved before duplicating, and the screen closes only on success. The
		/// progress dialog is dismissed after both outcomes because the exception is caught above
		/// it.
		/// </summary>
		private async void ConfirmDuplicateStructure(int count)
		{
			var progress = new SpinningProgressDialog(Context);
			progress.Show();

			try
			{
				await Save();
				await ViewModel.DuplicateStructure(count);
				Activity.OnBackPressed();
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}

			progress.Dismiss();
		}

		#endregion

		#region IStructureInfoHandler

		public void DeleteStructure()
		{
			_ = new AlertDialog.Builder(Context)
			.SetTitle(Localization.DeleteStructure)
			.SetMessage(Localization.AreYouSure)
			.SetPositiveButton(Localization.Yes, (sender, args) => ConfirmDeleteStructure())
			.SetNegativeButton(Localization.No, (sender, args) => { })
			.Show();
		}

		private async void ConfirmDeleteStructure()
		{
			try
			{
				// Back navigation pauses this fragment, so OnPause runs Save; its IsDeleted check
				// then decides whether anything is written again.
				await ViewModel.DeleteStructure();
				Activity.OnBackPressed();
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}
		}

		/// <summary>
		/// After adding, the child structures are reloaded and the list is rebuilt so the new
		/// building appears.
		/// </summary>
		private async void AddBuilding(Model.Table.Address address, string reference)
		{
			try
			{
				await ViewModel.AddBuilding(address, reference);
				await ViewModel.LoadChildStructures();
				LoadStructuresView();
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}
		}

		/// <summary>
		/// Called from OnMenuItemClick with the chosen proposal text as the new layer's label.
		/// </summary>
		private async void AddBuildingLayer(string label)
		{
			try
			{
				await ViewModel.AddBuildingLayer(label);
				await ViewModel.LoadChildStructures();
				LoadStructuresView();
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}
		}

		#endregion

		#region View.IOnClickListener
		public void OnClick(View v)
		{
			// Compares by reference against the two arrow icons. Any other clicked view reaching
			// this method is an add button.
			if (v == _temperatureIconHelper)
			{
				var popup = new PopupMenu(v.Context, v);
				// Each enum value becomes one item: group TemperatureMenuId, item id the enum's
				// numeric value, title its translated text. OnMenuItemClick casts the id back to
				// the enum.
				foreach (Temperature temperature in Enum.GetValues(typeof(Temperature)))
					popup.Menu.Add(TemperatureMenuId, (int)temperature, 0, EnumTranslations.GetTranslation(temperature));
				popup.SetOnMenuItemClickListener(this);
				popup.Show();
			}
			else if (v == _weatherIconHelper)
			{
				var popup = new PopupMenu(v.Context, v);
				foreach (Weather weather in Enum.GetValues(typeof(Weather)))
					popup.Menu.Add(WeatherMenuId, (int)weather, 0, EnumTranslations.GetTranslation(weather));
				popup.SetOnMenuItemClickListener(this);
				popup.Show();
			}
			else if (v is AddStructureByTemplateButton btn)
			{
				if (btn.AddChildOfType == StructureType.Building)
				{
					var dialog = new BuildingInfoEditDialog(Context);
					dialog.SetBuildingAddress(ViewModel.CreateBuildingAddress())
						.SetStructureType(StructureType.Building)
						.SetTitle(Localization.AddBuilding)
						.SetPositiveButton(Localization.OK, (sender, args) => AddBuilding(dialog.BuildingAddress, dialog.BuildingReference))
						.SetNegativeButton(Localization.Cancel, (Android.Content.IDialogInterfaceOnClickListener)null)
						.Show();
				}
				else if (btn.AddChildOfType == StructureType.BuildingLayer)
				{
					var popup = new PopupMenu(v.Context, v);
					// The list index becomes the item id. OnMenuItemClick calls
					// GetBuildingLayerNameProposals again and indexes the new list with that id,
					// so both calls must return the same order.
					var names = ViewModel.GetBuildingLayerNameProposals();
					for (var i = 0; i < names.Count; i++)
						popup.Menu.Add(BuildingLayerMenuId, i, 0, names[i]);
					popup.SetOnMenuItemClickListener(this);
					popup.Show();
				}
				else
				{
					// For any other child type the user picks a template, and the chosen template
					// structure id comes back through OnItemSelect.
					var dialog = new ListViewPopupDialog<int>(btn.StructureTemplates, new System.WeakReference<IListItemHandler<int>>(this))
						.SetDismissOnSelect(true)
						.SetNegativeButton(Localization.Cancel, (sender, args) => { });
					dialog.Show(ChildFragmentManager, "dialog");
				}
			}
		}
		#endregion

		#region PopupMenu.IOnMenuItemClickListener

		public bool OnMenuItemClick(IMenuItem item)
		{
			switch (item.GroupId)
			{
				case TemperatureMenuId:
					// Stores the translated text, not the enum. MapView later saves whatever the
					// field holds, so typed values are kept as well.
					_temperatureView.Text = EnumTranslations.GetTranslation((Temperature)item.ItemId);
					Context.HideKeyboard(_temperatureView);
					break;
				case WeatherMenuId:
					_weatherView.Text = EnumTranslations.GetTranslation((Weather)item.ItemId);
					Context.HideKeyboard(_weatherView);
					break;
				case BuildingLayerMenuId:
					AddBuildingLayer(ViewModel.GetBuildingLayerNameProposals()[item.ItemId]);
					break;
			}
			// Returns true for every item, marking the click as handled even for an unknown group.
			return true;
		}

		#endregion

		/// <summary>
		/// Adds a child from the chosen template, then reloads and redraws the list. The spinner is
		/// dismissed after both success and failure since exceptions are caught.
		/// </summary>
		public async void OnItemSelect(int templateStructureId)
		{
			var dialog = new SpinningProgressDialog(Context);
			try
			{
				dialog.Show();
				await ViewModel.AddChildStructure(templateStructureId);
				await ViewModel.LoadChildStructures();
				LoadStructuresView();
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}
			dialog.Dismiss();
		}
	}
}
