/*
 * Edits one site structure: the screen is built from panels in code, an EditSiteViewModel is
 * loaded for the site id from the intent, and the panels for identification, pictures, contacts
 * and the site's buildings are filled from it. While loading, _allowSave stays false, so pausing
 * or going back doesn't act on a half-filled form. On each pause, the identification fields are
 * copied back into the view model and it is saved on a background task. Going back also requires
 * the view model's validation to pass. Child screens report changes through the handler
 * interfaces, which reload only the affected part of the view model and redraw that panel.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;
using Milanor.Building.App.ViewModel.BuildingTiles;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
// ReSharper disable PossibleInvalidOperationException
// ReSharper disable MethodSupportsCancellation

namespace Milanor.Building.App.Droid.Components.Buildings
{
	/// <summary>
	/// Orientation and screen-size changes are handled without recreating the activity, so the
	/// loaded view model and filled panels survive a rotation.
	/// </summary>
	[Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, WindowSoftInputMode = SoftInput.AdjustPan)]
	public class SiteEditActivity : AppCompatActivity, Multimedia.IMultimediumHandler, Structures.IStructureHandler, IBuildingEditHandler, AndroidX.AppCompat.Widget.Toolbar.IOnMenuItemClickListener, View.IOnClickListener
	{
		private Views.BackBar _toolbar;
		private LinearLayout _layout;
		private ProgressBar _progress;

		private Views.PanelView _identificationPanel;
		private FrameLayout _multimediaLayout;
		private StructureContact.StructureContactListView _contactListView;

		private Multimedia.MultimediaFragment _multimediaFragment;
		private Views.PanelView _contactPanel;
		private Views.PanelView _buildingsPanel;
		private Components.Buildings.BuildingIdentificationView _identificationLayout;
		private Structures.StructureListView<Structure> _buildingsLayout;
		private Views.ButtonRowView _addBuildingButton;
		/// <summary>
		/// Id of the site being edited, or -1 when the intent carries no id; each save overwrites
		/// it with the view model's id.
		/// </summary>
		private int _siteStructureId;
		/// <summary>
		/// False while LoadData runs, which makes Save do nothing and lets back leave without
		/// validation.
		/// </summary>
		private bool _allowSave = true;

		public EditSiteViewModel ViewModel { get; private set; }
		private const int ToolBarMenuDeleteId = 1;
		private const string SiteStructureIdParam = "SiteStructureIdParam";

		/// <summary>
		/// Builds the intent that opens this screen for the given site; OnCreate reads the id back
		/// under the same key.
		/// </summary>
		public static Intent New(Context context, int? siteStructureId)
		{
			var intent = new Intent(context, typeof(SiteEditActivity));
			intent.PutExtra(SiteStructureIdParam, siteStructureId);	
			return intent;
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.activity_site_edit);

			_siteStructureId = Intent.GetIntExtra(SiteStructureIdParam, -1);

			_layout = FindViewById<LinearLayout>(Resource.Id.layout);

			// The form stays hidden behind the progress bar until LoadView has filled it.
			_layout.Visibility = ViewStates.Invisible;
			// Lets the container itself take focus before its children, so the first input need
			// not hold focus when the screen opens.
			_layout.DescendantFocusability = DescendantFocusability.BeforeDescendants;
			_layout.FocusableInTouchMode = true;

			_progress = FindViewById<ProgressBar>(Resource.Id.progress);
			_progress.Visibility = ViewStates.Visible;

			_toolbar = FindViewById<Views.BackBar>(Resource.Id.toolbar);
			_toolbar.Title = Localization.SiteSetup;
			_toolbar.AddMenuItem(ToolBarMenuDeleteId, string.Format(Localization.DeleteItem, Localization.Building),
				Resource.Drawable.ic_delete);
			_toolbar.SetOnMenuItemClickListener(this);

			_layout.AddView(_identificationPanel = new Views.PanelView(this)
			{
				Title = Localization.Identification,
			});
			
			// The weak reference lets the identification view report picture changes through
			// OnUpdateMultimedium without keeping the activity alive.
			_identificationPanel.AddView(_identificationLayout = new BuildingIdentificationView(this)
			{
				ImageHandler =
					new WeakReference<Milanor.Building.App.Droid.Components.Multimedia.IMultimediumHandler>(this)
			});
			
			// A generated id is needed because the fragment transaction places the multimedia
			// fragment into this container by id.
			_layout.AddView(_multimediaLayout = new FrameLayout(this) { Id = View.GenerateViewId() });
			SupportFragmentManager.BeginTransaction().Replace(_multimediaLayout.Id,
					_multimediaFragment = Multimedia.MultimediaFragment.New(_siteStructureId))
				.Commit();
			
			_layout.AddView(_contactPanel = new Views.PanelView(this)
			{
				Title = Localization.ContactInfo,
			});
			
			_contactPanel.AddView(_contactListView = new StructureContact.StructureContactListView(this));

			_layout.AddView(_buildingsPanel = new Views.PanelView(this)
			{
				Title = Localization.Buildings,
			});
			
			_buildingsPanel.AddView(_buildingsLayout = new Structures.StructureListView<Structure>(this)
			{
				StructureHandler = new WeakReference<Milanor.Building.App.Droid.Components.Structures.IStructureHandler>(this),
				IsSortable = true,
				DisplayFinalDivider = true,
			});

			_buildingsPanel.AddView(_addBuildingButton = new Views.ButtonRowView(this){ Text = Localization.Add, IconResource = Resource.Drawable.ic_add_circle_outline_black_24dp });
			_addBuildingButton.SetOnClickListener(this);
			
			// Loading is asynchronous, so OnCreate returns before the panels are filled.
			LoadData();
		}

		public override void OnBackPressed()
		{
			if (!_allowSave)
			{
				base.OnBackPressed();
				return;
			}
			
			// Copies the typed identification fields into the view model first, so validation
			// checks the current input.
			_identificationLayout?.MapView();
			
			ViewModel.SiteStructure.Reference = _identificationLayout?.BuildingReference;

			// An invalid form keeps the user on this screen with a notice that a residence or
			// street is required.
			if (!ViewModel.Validate().IsValid)
			{
				new AlertDialog.Builder(this)
					.SetTitle(Localization.RequiredFieldsAreMissing)
					.SetMessage(Localization.ResidenceOrStreetFieldIsRequired)
					.SetPositiveButton(Localization.OK, (IDialogInterfaceOnClickListener)null)
					.Show();
				return;
			}
			
			base.OnBackPressed();
		}
		
		protected override void OnPause()
		{
			// Runs whenever the screen leaves the foreground, including when it finishes after
			// back or delete.
			Save();
			base.OnPause();
		}
		
		private async void Save()
		{
			try
			{
				// No save when no structure is loaded, the site is marked deleted, or loading is
				// still in progress.
				if (ViewModel.SiteStructure?.IsDeleted == false && _allowSave)
				{
					_siteStructureId = ViewModel.SiteStructure.Id.Value;
					_identificationLayout?.MapView();
				
					ViewModel.SiteStructure.Reference = _identificationLayout?.BuildingReference;
				
					if (_toolbar != null)
						_toolbar.Subtitle = ViewModel.Title;

					// The save runs on a thread-pool task; errors from it come back here and go to
					// the exception helper.
					await Task.Run(() => ViewModel.Save());
				}
			}
			catch (Exception e)
			{
				Helpers.ExceptionHelper.HandleException(e, ViewModel, this);
			}
		}
		
		private async void LoadData()
		{
			try
			{
				// Blocks saving until the view model holds the site's data.
				_allowSave = false;
				
				// The view model is resolved once per activity instance and reused on later loads.
				if (ViewModel == null)
					ViewModel = IocConfig.Resolve<EditSiteViewModel>();

				await ViewModel.InitModifySite(_siteStructureId);
				
				LoadView();

				_allowSave = true;
			}
			catch (Exception e)
			{
				Helpers.ExceptionHelper.HandleException(e, ViewModel, this);

				// A site that fails to load closes the screen instead of leaving an empty form.
				Finish();
			}
		}

		private void LoadView()
		{
			if (_layout != null && ViewModel != null)
			{
				_progress.Visibility = ViewStates.Invisible;
				_layout.Visibility = ViewStates.Visible;

				_toolbar.Subtitle = ViewModel.Title;

				LoadIdentificationView();
				LoadMultimediaView();
				LoadContactView();
				LoadBuildingsView();
			}
		}

		private void LoadIdentificationView()
		{
			if (_identificationLayout != null)
			{
				_identificationLayout.StructureType = ViewModel.SiteStructure.Type;
				_identificationLayout.BuildingAddress = ViewModel.Address;
				_identificationLayout.MultiMedium = ViewModel.Multimedium;
				_identificationLayout.BuildingReference = ViewModel.SiteStructure.Reference;

				// Binds the address rule (a residence name or a street) to the residence input so validation results show on that field.
				ViewModel.ValidationRules.Get(ValidationRuleType.OneOfAddressFiledsMandatory.ToString()).BindToView(_identificationLayout.ResidenceInput);
			}
		}

		private void LoadMultimediaView()
		{
		}

		private void LoadContactView()
		{
			if (_contactPanel == null)
				return;

			// The contacts panel is shown only when viewing is allowed; whether the list can be
			// edited comes separately from CanEditContacts.
			if (ViewModel?.CanViewContacts == true)
			{
				_contactPanel.Visibility = ViewStates.Visible;

				// The contact list load is not awaited, so the panel may fill after this method
				// returns.
				_contactListView.LoadDataAsync(ViewModel.SiteStructure.Id.Value);
				_contactListView.IsEditable = ViewModel.CanEditContacts;
			}
			else
			{
				_contactPanel.Visibility = ViewStates.Gone;
			}
		}
		
		private void LoadBuildingsView()
		{
			if (_buildingsLayout != null)
			{
				_buildingsLayout.Structures = ViewModel.Buildings;
			}
		}

		/// <summary>
		/// The editor gets a weak handler reference, so it can report changes back through
		/// IBuildingEditHandler.
		/// </summary>
		public async Task OnStructureSelected(int structureId)
		{
			StartActivity(BuildingEditActivity.New(this, structureId,
				new WeakReference<IBuildingEditHandler>(this)));
		}

		public void OnStructureUpdated(int structureId)
		{
			OnBuildingUpdated(structureId);
		}

		/// <summary>
		/// Reloads the whole building list from the view model, then redraws the list.
		/// </summary>
		public async void OnBuildingUpdated(int buildingStructureId)
		{
			try
			{
				await ViewModel.LoadBuildings();
				LoadBuildingsView();
			}
			catch (Exception e)
			{
				Helpers.ExceptionHelper.HandleException(e, ViewModel, this);
			}
		}

		/// <summary>
		/// Exceptions from UpdateImage are not caught here and reach the caller.
		/// </summary>
		public async Task OnUpdateMultimedium(PictureData pictureData)
		{
			await ViewModel.UpdateImage(pictureData);
			if (_identificationLayout != null) 
				_identificationLayout.MultiMedium = ViewModel.Multimedium;
		}

		public async void OnMultimediumUpdated()
		{
			try
			{
				// The whole identification view is refilled after the reload, which also binds the
				// address rule to the residence input again.
				await ViewModel.LoadMultimedium();
				LoadIdentificationView();
			}
			catch (Exception e)
			{
				Helpers.ExceptionHelper.HandleException(e, ViewModel, this);
			}
		}

		public bool OnMenuItemClick(IMenuItem item)
		{
			switch (item.ItemId)
			{
				// Returning true marks the delete item as handled; any other item returns false.
				case ToolBarMenuDeleteId:
					DeleteSite();
					return true;
			}

			return false;
		}
		private async void DeleteSite()
		{
			try
			{
				// The summary of what deletion removes is fetched first so the confirmation dialog
				// can show it.
				var deleteSummary = await ViewModel.GetDeleteBuildingSummary();

				new AlertDialog.Builder(this)
					.SetTitle(string.Format(Localization.DeleteItem, ViewModel.SiteStructure.Label))
					.SetMessage(deleteSummary.GetDeleteMessage())
					.SetPositiveButton(Localization.Delete, (sender, args) => ConfirmDeleteSite())
					.SetNegativeButton(Localization.Cancel, (sender, args) => { })
					.Show();
			}
			catch (Exception e)
			{
				Helpers.ExceptionHelper.HandleException(e, ViewModel, this);
			}
		}

		private async void ConfirmDeleteSite()
		{
			try
			{
				// Marked deleted before deleting, so the Save triggered by OnPause when this
				// screen finishes skips the site.
				ViewModel.SiteStructure.IsDeleted = true;
				await ViewModel.DeleteBuilding();

				var intent = MainTabActivity.New(this, MainTabActivity.MainTabTypes.Buildings,
					MainTabActivity.SyncType.StartIfNecessary);
				// ClearTop removes the activities above an existing main tab screen, so back
				// doesn't return to the deleted site.
				intent.SetFlags(ActivityFlags.ClearTop);
				StartActivity(intent);
				Finish();
			}
			catch (Exception e)
			{
				// On failure the deleted mark is undone so later pauses save the site again.
				if (ViewModel?.SiteStructure != null) ViewModel.SiteStructure.IsDeleted = false;

				Helpers.ExceptionHelper.HandleException(e, ViewModel, this);
			}
		}

		public async void OnClick(View v)
		{
			if (v == _addBuildingButton)
			{
				try
				{
					// If AddBuilding or opening the editor throws, the progress bar is hidden
					// again and the error is reported.
					_progress.Visibility = ViewStates.Visible;
					// The building is created first, then its editor opens with the returned
					// structure id.
					var buildingStructure = await ViewModel.AddBuilding();
					await OnStructureSelected(buildingStructure.StructureId);
					_progress.Visibility = ViewStates.Invisible;
				}
				catch (Exception e)
				{
					_progress.Visibility = ViewStates.Invisible;
					Helpers.ExceptionHelper.HandleException(e, ViewModel, this);
				}
			}
		}
	}
}
