/*
 * Shows and edits one private unit inside an inspection as a vertical stack of panels: contact
 * info, direct issues, checklist, element groups, meters and a free-text comment. OnCreate reads
 * the inspection and structure ids from the fragment arguments. OnCreateView builds empty panels.
 * LoadData fills the view model and LoadView copies it into the panels. Child views and dialogs
 * call back through the handler interfaces, which the fragment passes to them as weak references.
 * Most callbacks reload the view model and then redraw only the panels the change can affect. The
 * comment is written back and saved on pause; meter readings can also come back from an external
 * reading activity, and element issue photos come from a camera dialog.
 */
namespace Milanor.Building.App.Droid.Components.Inspections
{
	using AndroidX.Fragment.App;
	using Android.OS;
	using Android.Views;
	using Android.Widget;
	using Milanor.Building.App.Model;
	using Milanor.Building.App.Model.Table;
	using Extensions;
	using Views;
	using Milanor.Building.Common.Enums;
	using Milanor.Building.Common.Translations;
	using Helpers;
	using Interfaces;
	using StructureContact;
	using System;
	using System.Threading.Tasks;
	using System.Linq;
	using Evaluation;
	using Element;
	using CheckPoint;
	using CheckPoint.ViewHolders.ViewHolderEvents;
	using ViewModel;
	using Milanor.Building.App.Droid.Components.StructureContact;
	using Milanor.Building.App.Droid.Components.Structures;
	using Milanor.Building.App.Droid.Components.Meters;
	using Milanor.Building.App.Droid.Components.Inspections.Evaluation;
	using Milanor.Building.App.Droid.Helpers;
	using Milanor.Building.App.Droid.Components.Multimedia;
	using System.Collections.Generic;
	using Android.Content;
	using Android.App;

	public class InspectionPrivateUnitDetailFragment : InspectionDetailFragment<InspectionPrivateUnitDetailViewModel>,
		IIssueHandler,
		IDirectIssueHandler,
		ICheckPointViewHolderEventHandler,
		IIssueEditHandler,
		IMeterReadingHandler,
		IMeterHandler,
		IActionEditHandler,
		IStructureHandler,
		IDialogFragmentHandler,
		IImageHandler,
		View.IOnClickListener
	{
		/// <summary>
		/// Set from the fragment arguments in OnCreate. Used by ViewModel.Load and passed to every
		/// child list and editor.
		/// </summary>
		private int _inspectionId;

		private int _structureId;

		/// <summary>
		/// Bundle keys shared by New, which writes the ids, and OnCreate, which reads them back.
		/// </summary>
		private const string InspectionIdParam = "InspectionIdParam";
		private const string StructureIdParam = "StructureIdParam";
		/// <summary>
		/// Camera callbacks carry no ids, so ShowCameraView stores the issue and element structure
		/// here for OnPictureTaken and OnDialogDismissed to use later.
		/// </summary>
		private int _currentIssueId;
		private int _currentElementStructureId;
		/// <summary>
		/// Copied from the element component when a multimedia click happens. OnDialogDismissed
		/// uses it to decide whether to open the issue editor after the camera closes.
		/// </summary>
		private bool _isNewIssue;

		private LinearLayout _layout;
		private ProgressBar _progress;

		private PrivateUnitIdentificationView _identificationView;

		private PanelView _commentPanel;

		private EditText _commentView;

		private PanelView _contactPanel;
		private StructureContactListView _contactView;

		private DirectIssueListComponent _directIssuesView;

		private TitleView _checkPointsTitle;
		private CheckPointListView _checkPointsView;

		private ElementGroupListComponent _elementGroupListComponent;

		private PanelView _metersPanel;
		private MeterReadingListView _metersView;
		/// <summary>
		/// Kept so OnMeterSelected can refuse to open a second meter editor while one is still
		/// visible.
		/// </summary>
		private MeterEditDialog _meterFragment;

		private Button _editCheckpointsButton;

		private Button _editElementsButton;
        /// <summary>
        /// Passed to the camera as MaxImageCount for one element issue.
        /// </summary>
        private readonly int _maximumImageNumber = 6;
        /// <summary>
        /// Created lazily by InitializeCameraFragmentIfNeeded and then reused for every later
        /// capture.
        /// </summary>
        private CameraFragment _cameraFragment;

        public override InspectionPrivateUnitDetailViewModel ViewModel { get; protected set; }

		/// <summary>
		/// Ids travel in the arguments bundle rather than in fields, so a fragment that Android
		/// recreates still has them when OnCreate runs.
		/// </summary>
		public static InspectionPrivateUnitDetailFragment New(int inspectionId, int structureId)
		{
			var bundle = new Bundle();
			bundle.PutInt(InspectionIdParam, inspectionId);
			bundle.PutInt(StructureIdParam, structureId);
			var fragment = new InspectionPrivateUnitDetailFragment { Arguments = bundle };
			return fragment;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// GetInt yields 0 for a missing key, so a fragment not built through New loads ids of
			// 0.
			_inspectionId = Arguments.GetInt(InspectionIdParam);
			_structureId = Arguments.GetInt(StructureIdParam);

			// An existing view model is kept; a new one is resolved only if none is set.
			if (ViewModel == null)
				ViewModel = IocConfig.Resolve<InspectionPrivateUnitDetailViewModel>();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container)
		{
			// Each panel is added to _layout in turn, so the order of the AddView calls is the
			// order on screen.
			var view = inflater.Inflate(Resource.Layout.fragment_inspectioncheckpointlist, container, false);

			var content = view.FindViewById<FrameLayout>(Resource.Id.list_container);
            _layout = view.FindViewById<LinearLayout>(Resource.Id.list);
            // Animates the size changes of other rows when panels switch between Gone and Visible.
            _layout.LayoutTransition.EnableTransitionType(Android.Animation.LayoutTransitionType.Changing);
            _progress = view.FindViewById<ProgressBar>(Resource.Id.list_progressBar);
			// Stays visible until LoadChecklistView finishes filling the adapter.
			_progress.Visibility = ViewStates.Visible;

			#region Contact
			_layout.AddView(_contactPanel = new PanelView(Context) { Title = Localization.ContactInfo });
			_contactPanel.AddView(_contactView = new StructureContactListView(Context) { IsEditable = true });
			// The contact list loads itself from the structure id and does not depend on the view
			// model.
			_contactView.LoadDataAsync(_structureId);
			#endregion

			#region Issues
			_layout.AddView(_directIssuesView = new DirectIssueListComponent(Context)
			{
				Title = Localization.Issues,
				IssueHandler = new WeakReference<IDirectIssueHandler>(this)
			});
			#endregion

			#region Checklist
			// The checklist title, list and edit button all start Gone. LoadChecklistView and
			// LoadEditButtonView reveal them once data is known.
			_layout.AddView(_checkPointsTitle = new TitleView(Context) { Text = Localization.Checklist, Visibility = ViewStates.Gone });
			_checkPointsTitle.SetMargins(bottom: Resources.MarginXLarge());
			_layout.AddView(_checkPointsView = new CheckPointListView(Context)
			{
				NestedScrollingEnabled = false,
				InspectionId = _inspectionId,
				LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
				{
					BottomMargin = Resources.MarginMedium()
				},
				Visibility = ViewStates.Gone,
				IssueHandler = new WeakReference<IIssueHandler>(this),
				CheckPointHandler = new WeakReference<ICheckPointViewHolderEventHandler>(this)
			});
			_layout.AddView(_editCheckpointsButton = new Button(Context) { Visibility = ViewStates.Gone });
			_editCheckpointsButton.SetTextColor(Context.GetColorCompat(Resource.Color.ElementValueRed));
			_editCheckpointsButton.SetOnClickListener(this);
			#endregion

			#region Elements
			_layout.AddView(_elementGroupListComponent = new ElementGroupListComponent(Context) { NestedScrollingEnabled = false });
			_elementGroupListComponent.IssueHandler = new WeakReference<IDirectIssueHandler>(this);
			_elementGroupListComponent.SetMargins(bottom: Resources.MarginXLarge());
			// The element editor opens only when the host activity is an
			// InspectionSplitViewActivity; with any other host the click does nothing.
			_elementGroupListComponent.EditElementGroupClickedWeak += (s, elementGroupStructureId) =>
			{
				(BaseActivity as InspectionSplitViewActivity)?.EditElements(_structureId, elementGroupStructureId, this);
			};
            // Item1 is the issue id and Item2 the element structure id. IsNewIssue is read at
            // click time because the camera dismissal that acts on it comes later.
            _elementGroupListComponent.AddMultimediaClickedWeak += (s, tuple) =>
            {
                _isNewIssue = _elementGroupListComponent.IsNewIssue;
                ShowCameraView(tuple.Item1.Value, tuple.Item2);
            };
            // Changed element actions can alter the direct issue list, so that list is reloaded.
            _elementGroupListComponent.ActionsUpdatedWeak += (s, e) =>
			{
				LoadDirectIssuesView();
			};
			#endregion

			#region Meters
			_layout.AddView(_metersPanel = new PanelView(Context) { Title = Localization.Meters, Visibility = ViewStates.Gone });
			_metersPanel.SetMargins(bottom: Resources.MarginXLarge());
			_metersPanel.AddView(_metersView = new MeterReadingListView(Context) { NestedScrollingEnabled = false,
                MeterReadingHandler = new WeakReference<IMeterReadingHandler>(this),
                MeterHandler = new WeakReference<IMeterHandler>(this),
                AllowMeterReadingIcon = ViewModel.DoesUserHaveAccessToPixometer()
            });
			#endregion

			#region Comment
			_layout.AddView(_commentPanel = new PanelView(Context) { Title = Localization.Comment, LayoutParameters = new ViewGroup.MarginLayoutParams(ViewGroup.MarginLayoutParams.MatchParent, ViewGroup.MarginLayoutParams.WrapContent) { BottomMargin = Resources.MarginMedium() } });
			_commentPanel.SetMargins(bottom: Resources.MarginXLarge());
			_commentPanel.AddView(_commentView = new EditText(Context) { Hint = string.Format(Localization.AddItem, Localization.Comment), Background = null, InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagCapSentences });
			_commentView.SetMaxLength(null);
			#endregion

			_layout.SetPadding(bottom: Resources.FabVerticalPadding());

			return view;
		}

        public override void OnPause()
        {
            // Save is async void, so base.OnPause runs while the save may still be pending.
            Save();

            base.OnPause();
		}

		/// <summary>
		/// Steps run in order: focus leaves the checklist, the comment is copied into the view
		/// model, then the view model saves. Exceptions go to ExceptionHelper because an async void
		/// method has no caller to catch them.
		/// </summary>
		private async void Save()
		{
			try
			{
				_checkPointsView.ClearFocus();

				MapView();

				await ViewModel.Save();
			} catch (Exception e)
			{
                ExceptionHelper.HandleException(e, ViewModel, Context);
			}
		}

		/// <summary>
		/// Callbacks call this to refresh the view model before redrawing panels. The null check
		/// resolves a view model if none has been set yet.
		/// </summary>
		protected override async Task LoadData()
		{
			ViewModel ??= IocConfig.Resolve<InspectionPrivateUnitDetailViewModel>();

			await ViewModel.Load(_inspectionId, _structureId);
		}

		/// <summary>
		/// Each loader returns early when its view has not been built, so this is harmless before
		/// OnCreateView.
		/// </summary>
		protected override void LoadView()
		{
			Title = ViewModel.Title;

			LoadIdentificationView();
			LoadCommentView();
			LoadDirectIssuesView();
			LoadChecklistView();
			LoadElementsView();
			LoadMetersView();

			LoadEditButtonView();
		}

		/// <summary>
		/// Only the comment flows back here; checkpoint and meter edits reach the view model
		/// directly through the handler methods.
		/// </summary>
		private void MapView()
		{
			ViewModel.InspectionComment = _commentView.Text;
		}

		private void LoadIdentificationView()
		{
			if (_identificationView == null)
				return;

			_identificationView.PrivateUnitStructure = ViewModel.PrivateUnitStructure;
			_identificationView.Multimedium = ViewModel.Multimedium;
		}

		private void LoadCommentView()
		{
			if (_commentView == null)
				return;

			_commentView.Text = ViewModel.InspectionComment;
		}

		/// <summary>
		/// Skipped while the fragment is not visible, so a callback arriving in the background does
		/// not reload the list.
		/// </summary>
		private void LoadDirectIssuesView()
		{
			if (!IsVisible)
				return;

			if (_directIssuesView != null)
			{
				_directIssuesView.Load(_inspectionId, _structureId, false);
			}
		}

		/// <summary>
		/// The title and the list share one visibility. For example, with no checkpoints both are
		/// Gone, but the adapter is still given the empty list and the progress bar is hidden
		/// afterwards.
		/// </summary>
		private async void LoadChecklistView()
		{
			if (_checkPointsView == null)
				return;

			_progress.Visibility = ViewStates.Visible;

			_checkPointsTitle.Visibility = _checkPointsView.Visibility = ViewModel.InspectionCheckPoints.Any()
				? ViewStates.Visible
				: ViewStates.Gone;

			await _checkPointsView.Adapter.SetInspectionCheckPoints(ViewModel.InspectionCheckPoints);
			_checkPointsView.Adapter.NotifyDataSetChanged();

			_progress.Visibility = ViewStates.Gone;
		}

		private void LoadElementsView()
		{
			_elementGroupListComponent?.Load(_inspectionId, _structureId);
		}

		private void LoadMetersView()
		{
			if (_metersView == null)
				return;

			// The whole meters panel is hidden when the view model has no meters.
			_metersPanel.Visibility = ViewModel.Meters.Any()
				? ViewStates.Visible
				: ViewStates.Gone;
			_metersView.Meters = ViewModel.Meters;
			_metersView.NotifyDataSetChanged();
		}

		private void LoadEditButtonView()
		{
			if (_editCheckpointsButton != null)
			{
				// Visibility follows CanEditCheckPoints, and the label is rebuilt from localized
				// text on every load.
				_editCheckpointsButton.Visibility = ViewModel.CanEditCheckPoints
					? ViewStates.Visible
					: ViewStates.Gone;
				_editCheckpointsButton.Text = string.Format(Localization.EditItem, Localization.Checkpoints);
			}

			if (_editElementsButton != null)
			{
				_editElementsButton.Visibility = ViewModel.CanEditElements
					? ViewStates.Visible
					: ViewStates.Gone;
				_editElementsButton.Text = Localization.EditElements;
			}
		}

		//interface IssueHandler
		public void SelectIssue(int issueId, bool isNew)
		{
			// Checklist issues open the editor with category selection allowed.
			SelectIssue(issueId, true, isNew);
		}

		//interface IDirectIssueHandler
		public void SelectDirectIssue(int issueId, bool isNew)
		{
			// Direct issues use the same editor settings as checklist issues.
			SelectIssue(issueId, true, isNew);
		}

		private void SelectIssue(int issueId, bool allowSelectCategory, bool isNew)
		{
			_checkPointsView.ClearFocus();

			// The editor is placed over this fragment's View, and this fragment is passed as its
			// handler, so edits return through OnIssueUpdated or OnIssueDeleted.
			IssueEditFragment.DisplayAt(FragmentManager, View, issueId, isNew, _inspectionId, this, allowSelectCategory, false, true);
		}

		//interface IIssueEditHandler
		public async void OnIssueUpdated(int? id)
		{
			// Reloads the view model, then redraws the checklist, direct issues and elements. The
			// comment box is not redrawn, so text typed but not yet saved stays in it.
			try
			{
				_checkPointsView.ClearFocus();

				await LoadData();
				LoadChecklistView();
				LoadDirectIssuesView();
				LoadElementsView();
			} catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}
		}

		public void OnIssueDeleted(int? id)
		{
			// A deletion triggers the same full reload as an update.
			OnIssueUpdated(id);
		}

		//interface ICheckPointViewHolderEventHandler
		public void SelectCheckPointValue(InspectionCheckPointDetail checkPoint, CheckPointValue? value)
		{
			try
			{
				// The value goes straight into the view model without a redraw; it is persisted by
				// the next Save.
				ViewModel.UpdateCheckPointValue(value, checkPoint.InspectionCheckPointId);
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}
		}

		//interface ICheckPointViewHolderEventHandler
		public void SelectCheckPointDateTime(InspectionCheckPointDetail checkPoint, DateTime? dateTime)
		{
			try
			{
				ViewModel.UpdateCheckPointDateTimeValue(dateTime, checkPoint.InspectionCheckPointId);
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}
		}

		/// <summary>
		/// The view model creates an issue for the checkpoint. The two-argument SelectIssue then
		/// opens it with isNew true, not with allowSelectCategory.
		/// </summary>
		public async void AddIssue(InspectionCheckPointDetail checkPoint)
		{
			try
			{
				var issue = await ViewModel.AddIssue(checkPoint);

				SelectIssue(issue.Id.Value, true);
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}
		}

		public void UpdateCheckPointComment(InspectionCheckPointDetail checkPoint)
		{
			ViewModel.UpdateCheckPointComment(checkPoint.Comment, checkPoint.InspectionCheckPointId);
		}

		public void UpdateCheckPointDateTime(InspectionCheckPointDetail checkPoint)
		{
			ViewModel.UpdateCheckPointDateTimeValue(checkPoint.DateTimeValue, checkPoint.InspectionCheckPointId);
		}

		public void UpdateCheckPointMultimedia(InspectionCheckPointDetail checkPoint)
		{
			// The dialog is shown as a child fragment. Its handler reference makes
			// OnDialogDestroyed reload the checklist when it closes.
			var fragment = MultimediaFragment.New(
				inspectionCheckPointId: checkPoint.InspectionCheckPointId,
				enabled: true);

			fragment.DialogFragmentHandler = new WeakReference<IDialogFragmentHandler>(this);
			fragment.Show(ChildFragmentManager, "dialog");
		}

		/// <summary>
		/// Only the checklist is redrawn, because this dialog changes checkpoint multimedia only.
		/// </summary>
		public async void OnDialogDestroyed()
		{
			_checkPointsView?.ClearFocus();

			try
			{
				await LoadData();
				LoadChecklistView();
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}
		}

		public void OnUpdateMeterReadingDate(int meterReadingId, DateTime? value)
		{
			// Meter date and value edits are stored in the view model without a reload or redraw.
			ViewModel.SetMeterDateTime(meterReadingId, value);
		}

		public void OnUpdateMeterReadingValue(int meterReadingId, string value)
		{
			ViewModel.SetMeterValue(meterReadingId, value);
		}

		public async void OnUpdateMeterReadingPhoto(int meterReadingId, PictureData pictureData)
		{
			try
			{
				// The photo is stored first; the view model is then reloaded so the meter list
				// shows the new multimedium.
				await ViewModel.SetMeterReadingMultimedium(meterReadingId, pictureData);

				await LoadData();
				LoadMetersView();
			} catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}
		}

		public async void OnMeterReadingPhotoUpdated()
		{
			try
			{
				await LoadData();
				LoadMetersView();
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}
		}

		public void OnMeterSelected(int? meterId)
		{
			// Prevents stacking a second editor while one is visible.
			if (_meterFragment != null && _meterFragment.IsVisible)
				return;

			_checkPointsView.ClearFocus();

			// The editor is added into this fragment's own container id and put on the back stack,
			// so Back removes it and shows the list again.
			FragmentManager.BeginTransaction()
				.SetCustomAnimations(Building.App.Droid.Resource.Animation.SlideEnterStart, 0, 0, Building.App.Droid.Resource.Animation.SlideExitEnd)
				.Add(View.Id, _meterFragment = MeterEditDialog.New(meterId.Value, _inspectionId, new WeakReference<IMeterHandler>(this)))
				.AddToBackStack(null)
				.Commit();
		}

		public async void OnMeterUpdated(int? id)
		{
			try
			{
				await LoadData();
				LoadMetersView();
			} catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}
		}

		public void OnActionUpdated(Guid? id)
		{
			// Refreshes the two panels that show actions without reloading the view model.
			LoadElementsView();
			LoadDirectIssuesView();
		}

		public async Task OnStructureSelected(int structureId)
		{
		}

		public async void OnStructureUpdated(int structureId)
		{
			// A structure change can affect issues, checkpoints and elements, so all three are
			// redrawn after the reload.
			try
			{
				await LoadData();

				LoadDirectIssuesView();
				LoadChecklistView();
				LoadElementsView();
			} catch (Exception e)
			{
				ExceptionHelper.HandleException(e, ViewModel, Context);
			}
		}

		public void OnClick(View view)
		{
			var activity = BaseActivity as InspectionSplitViewActivity;

			// The edit checkpoints button is the only view checked here, and the action needs an
			// InspectionSplitViewActivity host.
			if (view == _editCheckpointsButton)
			{
				activity?.EditCheckpoints(_structureId, this);
			}
		}

		public void OnMeterReadingIconClick(int meterReadingId)
        {
            var menuItems = new List<string>()
            {
                Localization.WhiteText,
                Localization.BlackText,
                Localization.LCD
            };

            // The list order fixes the Which index: 0 for white text, 1 for black text, 2 for LCD.
            var adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SelectDialogSingleChoice, menuItems);

            var builderSingle = new AlertDialog.Builder(Context);

            builderSingle.SetAdapter(adapter, (sender2, e2) =>
            {
                // Index 2 opens the reader with the LCD appearance and 1 with mechanical white.
                // Index 0, and any other value, falls to default with mechanical black. Every
                // branch uses request code 0.
                switch (e2.Which)
                {
                    case 2:
                        ((IDialogInterface) sender2).Dismiss();
                        StartActivityForResult(PixoMeterReadingActivity.New(Context, meterReadingId,
                            Pixolus.MeterReading.MeterAppearance.Lcd.StringValue), 0);
                        break;
                    case 1:
                        ((IDialogInterface) sender2).Dismiss();
                        StartActivityForResult(PixoMeterReadingActivity.New(Context, meterReadingId,
                            Pixolus.MeterReading.MeterAppearance.MechanicalWhite.StringValue), 0);
                        break;
                    default:
                        ((IDialogInterface) sender2).Dismiss();
                        StartActivityForResult(PixoMeterReadingActivity.New(Context, meterReadingId,
                            Pixolus.MeterReading.MeterAppearance.MechanicalBlack.StringValue), 0);
                        break;
                }
            });

            builderSingle.SetCancelable(true);
            builderSingle.SetTitle(Localization.MeterReadings);
            builderSingle.SetNegativeButton(Localization.Cancel, (sender, args) => { });
            builderSingle.Show();
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // -1 is Android's Result.Ok, so a cancelled reading is ignored. The request code is
            // not checked, and a missing meter id extra comes back as -1.
            if (resultCode == -1)
            {
                var meterId = data.GetIntExtra("MeterIdParam", -1);
                var meterValue = data.GetStringExtra("MeterValueParam");
                var filePath = data.GetStringExtra("FilePathParam");
                ShowMeterReadingDialog(meterId, meterValue, filePath);
            }
        }

        private void ShowMeterReadingDialog(int meterId, string meterValue, string filePath)
        {
            // Save stores the reading. Remove only closes the dialog, so nothing from the result
            // is kept.
            new AlertDialog.Builder(Activity).SetTitle(Localization.ReturnedResult).SetMessage(string.Format(Localization.MeterReading + " : {0}", (object)meterValue)).SetPositiveButton(Localization.Save, (sender, args) =>
            {
                ConfirmMeterReadingDialog(meterId, meterValue, filePath);
            }).SetNegativeButton(Localization.Remove, (sender, args) =>
            {
            }).Show();
        }

        private async void ConfirmMeterReadingDialog(int meterId, string meterValue, string filePath)
        {
            try
            {
                PictureData pictureData = null;

                // Decoding the file and converting it to picture data run on a pool thread. The
                // bitmap is disposed as soon as it has been converted.
                await Task.Run(() =>
                {
                    using (var bitmap = ImageHelper.GetBitmapFromFile(filePath))
                    {
                        pictureData = ImageHelper.ConvertBitmapToPictureData(bitmap);
                    }
                });

                // The value is stored before the photo. Only the meters panel is redrawn here,
                // with no LoadData first.
                await ViewModel.SetMeterValue(meterId, meterValue);
                await ViewModel.SetMeterReadingMultimedium(meterId, pictureData);

                LoadMetersView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        public void OnNewElementAction(Guid actionId, int issueId)
        {
            // Opens the action editor for the new action, with this fragment as its handler.
            IssueActionEditFragment.DisplayAt(FragmentManager, View, actionId, issueId, this, true);
        }

        private async void ShowCameraView(int issueId, int elementStructureId)
        {
            // The ids are stored before the checks below, so they are overwritten even when the
            // camera is already open.
            _currentIssueId = issueId;
            _currentElementStructureId = elementStructureId;

            InitializeCameraFragmentIfNeeded();

            // Both checks keep a quick second tap from showing the dialog twice. Setup runs after
            // Show.
            if (!_cameraFragment.IsAdded && ChildFragmentManager.FindFragmentByTag("CameraFragmentDialog") == null)
            {
                _cameraFragment.Show(ChildFragmentManager, "CameraFragmentDialog");
                SetupCameraFragment(issueId);
            }
        }

        private void SetupCameraFragment(int issueId)
        {
            var elementIssueMultimedia = ViewModel.GetElementIssueMultimedia(issueId);
            // The counter starts at the number of existing images; for example, 4 existing images
            // leave room for 2 more under the limit of 6.
            _cameraFragment.ImageCounter = elementIssueMultimedia.Count;
            _cameraFragment.MaxImageCount = _maximumImageNumber;

            if (!elementIssueMultimedia.Any()) return;

            var multimedium = elementIssueMultimedia.Last();
            // Looks only at the last multimedium. When it has a file and one of its two paths is
            // empty, the snapshot path is preferred, and ?? falls back to the local path only when
            // the snapshot path is null.
            if (multimedium.HasFile && (string.IsNullOrEmpty(multimedium.LocalFilePath) || string.IsNullOrEmpty(multimedium.VideoSnapshotLocalFilePath)))
                _cameraFragment.InitialImageFilePath = multimedium.VideoSnapshotLocalFilePath ?? multimedium.LocalFilePath;
        }
        private void InitializeCameraFragmentIfNeeded()
        {
            if (_cameraFragment != null) return;
            _cameraFragment = CameraFragment.New(new WeakReference<IImageHandler>(this), CaptureMode.Multiple);
        }

        public async void OnPictureTaken(byte[] pictureBytes)
        {
            // A null capture is ignored. Otherwise the picture is saved against the issue and
            // element stored by ShowCameraView.
            if (pictureBytes == null) return;
                
            _elementGroupListComponent
                .SaveMultimedia(pictureBytes, _currentIssueId, _currentElementStructureId);

        }

        public void OnDialogDismissed()
        {
            // Elements are redrawn so the new photos appear. When the multimedia click came from a
            // new issue, its editor then opens with isNew true.
            LoadElementsView();
            if (_isNewIssue)
            {
                SelectIssue(_currentIssueId, true);
            }
        }
    }
}
