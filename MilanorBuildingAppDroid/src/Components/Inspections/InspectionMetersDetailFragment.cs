/*
 * Lists an inspection's meters, grouped by a chosen sort, and passes edits of reading values,
 * dates and photos to the view model. OnCreate reads the inspection id from the arguments and
 * resolves the view model. Each OnResume runs LoadDataAsync, which awaits the view model's Load;
 * LoadView then sorts the meters and gives the grouped dictionary to the list view, switching
 * between the progress bar, the placeholder and the list. The tabs pick the sort type and the
 * floating button hands off to the add-meter helper. The reading icon starts
 * PixoMeterReadingActivity, and its result is confirmed in a dialog before the value and photo are
 * saved and the list reloads.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Components.Buildings;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Components.Meters;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Model;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.FloatingActionButton;
using Google.Android.Material.Tabs;
using Pixolus.MeterReading;
using Xamarin.Essentials;

namespace Milanor.Building.App.Droid.Components.Inspections
{
    internal class InspectionMetersDetailFragment : DetailFragment, IMeterHandler, IMeterReadingHandler,
        BottomNavigationView.IOnNavigationItemSelectedListener, View.IOnClickListener, TabLayout.IOnTabSelectedListener
    {
        /// <summary>
        /// Set from the arguments in OnCreate and passed to Load, to MeterEditDialog and to nothing
        /// else.
        /// </summary>
        int _inspectionId;

        /// <summary>
        /// The same key is written by New and read by OnCreate.
        /// </summary>
        const string InspectionIdParam = "InspectionIdParam";

        MeterReadingListView _meterReadingView;
        TextView _placeHolder;
        TabLayout _tabLayout;
        ProgressBar _progress;

        /// <summary>
        /// Holds the last MeterEditDialog this fragment opened, so OnMeterSelected can refuse to
        /// stack a second one while it is visible.
        /// </summary>
        MeterEditDialog _meterFragment;

        /// <summary>
        /// Starts true because adding the first tab in OnCreateView selects it and calls
        /// OnTabSelected before any data exists. The flag makes that call only record the sort
        /// type, without sorting an empty view model.
        /// </summary>
        private bool _isLoading = true;

        /// <summary>
        /// Keeps the last chosen sort across reloads, so every LoadView sorts by it again.
        /// </summary>
        InspectionMetersDetailViewModel.MetersSortingType _selectedSortingType =
            InspectionMetersDetailViewModel.MetersSortingType.Location;

        FloatingActionButton _fab;
        InspectionMetersDetailViewModel _viewModel;
        AddMeterFragmentHelper _addMeterFragmentHelper;

        // Instances
        public static InspectionMetersDetailFragment New(int inspectionId)
        {
            // The id goes into Arguments rather than a field, so it is still there when Android
            // recreates the fragment and OnCreate reads it back.
            var args = new Bundle();
            args.PutInt(InspectionIdParam, inspectionId);
            var fragment = new InspectionMetersDetailFragment {Arguments = args};
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _inspectionId = Arguments.GetInt(InspectionIdParam);

            // Resolves only when still null; LoadDataAsync has the same guard, so one instance is
            // reused.
            if (_viewModel is null) _viewModel = IocConfig.Resolve<InspectionMetersDetailViewModel>();

            // The helper is given the view model, so it must be built after the resolve above.
            _addMeterFragmentHelper = new AddMeterFragmentHelper(this, this, _viewModel);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_meter_reading_list_view, container, false);

            view.Focusable = true;
            view.FocusableInTouchMode = true;
            _placeHolder = view.FindViewById<TextView>(Resource.Id.placeHolder);
            _placeHolder.Text = Localization.NoMeters;
            _progress = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            _progress.Visibility = ViewStates.Visible;

            _meterReadingView = view.FindViewById<MeterReadingListView>(Resource.Id.meterReadingView);
            // The list view reaches this fragment only through weak references, so its callbacks
            // do not keep the fragment alive.
            _meterReadingView.MeterHandler = new WeakReference<IMeterHandler>(this);
            _meterReadingView.MeterReadingHandler = new WeakReference<IMeterReadingHandler>(this);
            // Hidden until LoadView finds at least one meter.
            _meterReadingView.Visibility = ViewStates.Gone;
            // The reading icon, and with it OnMeterReadingIconClick, is offered only when the view
            // model grants the user this access.
            _meterReadingView.AllowMeterReadingIcon = _viewModel.DoesUserHaveAccessToPixometer();

            _tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabLayout);
            _tabLayout.AddOnTabSelectedListener(this);

            var meterTypeTab = _tabLayout.NewTab();
            meterTypeTab.SetText(Localization.MeterLocation);
            // Tags 0, 1 and 2 are cast straight to MetersSortingType in OnTabSelected, so each tag
            // must equal the number of the sort it stands for.
            meterTypeTab.SetTag(0);

            var privateUnitTab = _tabLayout.NewTab();
            privateUnitTab.SetText(Localization.PrivateUnit);
            privateUnitTab.SetTag(1);

            var sortingTypeTab = _tabLayout.NewTab();
            sortingTypeTab.SetText(Localization.Type);
            sortingTypeTab.SetTag(2);

            _tabLayout.AddTab(meterTypeTab);
            _tabLayout.AddTab(privateUnitTab);
            _tabLayout.AddTab(sortingTypeTab);

            _fab = view.FindViewById<FloatingActionButton>(Resource.Id.fab);
            _fab.SetOnClickListener(this);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Reloads on every resume so changes made in MeterEditDialog or elsewhere show up. The
            // task is not awaited, and its errors are handled inside.
            LoadDataAsync();
        }

        public override void OnPause()
        {
            _meterReadingView.ClearFocus();
            base.OnPause();
        }

        async Task LoadDataAsync()
        {
            // Null while no view exists yet, for example when a callback reloads after the view is
            // gone.
            if (_progress != null)
            {
                _progress.Visibility = ViewStates.Visible;
            }

            try
            {
                if (_viewModel is null) _viewModel = IocConfig.Resolve<InspectionMetersDetailViewModel>();
                _isLoading = true;
                await _viewModel.Load(_inspectionId);
                _isLoading = false;
                // LoadView is async void and not awaited, so this method can return before the
                // list has its groups.
                LoadView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, Context);
            }

            // Reset again here so a failed Load does not leave tab sorting blocked.
            _isLoading = false;
        }

        /// <summary>
        /// With at least one meter, it sorts by _selectedSortingType, awaits the grouped dictionary
        /// into the list and notifies it. With a null or empty list it shows the placeholder
        /// instead. Either way the progress bar ends hidden.
        /// </summary>
        async void LoadView()
        {
            Title = _viewModel.Title;

            if (_meterReadingView != null)
            {
                if (_viewModel.Meters != null && _viewModel.Meters.Count > 0)
                {
                    _progress.Visibility = ViewStates.Visible;
                    _placeHolder.Visibility = ViewStates.Gone;
                    _meterReadingView.Visibility = ViewStates.Visible;
                    _viewModel.SortMetersBy(_selectedSortingType);
                    await _meterReadingView.SetMeterReadingGroups(_viewModel.MetersDictionary);
                    _meterReadingView.NotifyDataSetChanged();
                }
                else
                {
                    _placeHolder.Visibility = ViewStates.Visible;
                    _meterReadingView.Visibility = ViewStates.Gone;
                }

                _progress.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// meterId.Value needs a non-null id. The dialog replaces the content of this fragment's
        /// own container, and the back stack entry lets Back return to the list.
        /// </summary>
        public void OnMeterSelected(int? meterId)
        {
            // Meter Fragment is already opened
            if (_meterFragment != null && _meterFragment.IsVisible) return;

            FragmentManager.BeginTransaction()
                .SetCustomAnimations(Resource.Animation.enter_from_right, 0, 0,
                    Resource.Animation.exit_to_right)
                .Replace(View.Id,
                    _meterFragment =
                        MeterEditDialog.New(meterId.Value,
                            inspectionId: _inspectionId,
                            handler: new WeakReference<IMeterHandler>(this)))
                .AddToBackStack(null).Commit();
        }

        /// <summary>
        /// Called after the dialog changed a meter; the full reload picks up the change.
        /// </summary>
        public async void OnMeterUpdated(int? id)
        {
            await LoadDataAsync();
        }

        /// <summary>
        /// Only the date is stored; the list is not reloaded.
        /// </summary>
        public void OnUpdateMeterReadingDate(int meterReadingId, DateTime? value)
        {
            try
            {
                _viewModel.SetMeterDateTime(meterReadingId, value);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, _viewModel, Context);
            }
        }

        /// <summary>
        /// The value is saved without a reload, unlike the photo path below.
        /// </summary>
        public async void OnUpdateMeterReadingValue(int meterReadingId, string value)
        {
            try
            {
                await _viewModel.SetMeterValue(meterReadingId, value);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, _viewModel, Context);
            }
        }

        public async void OnUpdateMeterReadingPhoto(int meterReadingId, PictureData pictureData)
        {
            try
            {
                await _viewModel.SetMeterReadingMultimedium(meterReadingId, pictureData);
                // Reloads after the picture is stored so the list shows it.
                await LoadDataAsync();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, Context);
            }
        }

        public void OnMeterReadingPhotoUpdated()
        {
            LoadDataAsync();
        }

        public async Task CancelInspection()
        {
            try
            {
                await _viewModel.CancelInspection();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, _viewModel, Context);
            }
        }

        /// <summary>
        /// The menu item id is cast directly to a sort type. LoadView then sorts again by
        /// _selectedSortingType.
        /// </summary>
        public bool OnNavigationItemSelected(IMenuItem item)
        {
            if ((_viewModel != null) & (_meterReadingView != null))
            {
                _viewModel.SortMetersBy((InspectionMetersDetailViewModel.MetersSortingType) item.ItemId);
                LoadView();
            }

            return true;
        }

        public void OnTabSelected(TabLayout.Tab tab)
        {
            if ((_viewModel != null) & (_meterReadingView != null))
            {
                _selectedSortingType = (InspectionMetersDetailViewModel.MetersSortingType) (int) tab.Tag;
                // During a load the choice is only stored; LoadView applies it once Load has
                // finished.
                if (!_isLoading)
                {
                    _viewModel.SortMetersBy(_selectedSortingType);
                    LoadView();
                }
            }
        }

        public void OnTabReselected(TabLayout.Tab tab)
        {
        }

        public void OnTabUnselected(TabLayout.Tab tab)
        {
        }

        /// <summary>
        /// Offers three appearances. The chosen index decides what is passed: 2 gives Lcd, 1 gives
        /// MechanicalWhite, and any other index gives MechanicalBlack. The dialog is dismissed
        /// before the activity starts.
        /// </summary>
        public void OnMeterReadingIconClick(int meterReadingId)
        {
            var items = new List<string>() { Localization.WhiteText, Localization.BlackText, Localization.LCD};

            var adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SelectDialogItem, items);

            var builder = new AlertDialog.Builder(Context);
            builder.SetAdapter(adapter, (sender2, e2) =>
            {
                switch (e2.Which)
                {
                    case 2:
                        ((IDialogInterface)sender2).Dismiss();
                        // Request code 0 is never checked; OnActivityResult acts on any Ok result.
                        StartActivityForResult(PixoMeterReadingActivity.New(Context, meterReadingId, MeterAppearance.Lcd.StringValue), 0);
                        break;
                    case 1:
                        ((IDialogInterface)sender2).Dismiss();
                        StartActivityForResult(PixoMeterReadingActivity.New(Context, meterReadingId, MeterAppearance.MechanicalWhite.StringValue), 0);
                        break;
                    default:
                        ((IDialogInterface)sender2).Dismiss();
                        StartActivityForResult(PixoMeterReadingActivity.New(Context, meterReadingId, MeterAppearance.MechanicalBlack.StringValue), 0);
                        break;
                }
            });
            builder.SetCancelable(true);
            builder.SetTitle(Localization.SelectMeterType);
            builder.SetNegativeButton(Localization.Cancel, (IDialogInterfaceOnClickListener)null);
            builder.Show();
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Cancelled or failed readings stop here. A missing id extra becomes -1.
            if (resultCode != (int) Result.Ok) return;
            var meterId = data.GetIntExtra("MeterIdParam", -1);
            var meterValue = data.GetStringExtra("MeterValueParam");
            var filePath = data.GetStringExtra("FilePathParam");

            ShowMeterReadingDialog(meterId, meterValue, filePath);
        }

        /// <summary>
        /// Nothing is stored unless Save is pressed; Remove just closes the dialog.
        /// </summary>
        void ShowMeterReadingDialog(int meterId, string meterValue, string filePath)
        {
            new AlertDialog.Builder(Activity)
                .SetTitle(Localization.ReturnedResult)
                .SetMessage($"{Localization.MeterReading} : {meterValue}")
                .SetPositiveButton(Localization.Save,
                    (sender, args) => { ConfirmMeterReadingDialog(meterId, meterValue, filePath); })
                .SetNegativeButton(Localization.Remove, (sender, args) => { }).Show();
        }

        /// <summary>
        /// Decodes the picture file on a worker thread and disposes the bitmap once it is
        /// converted. It then saves the value, then the picture, then reloads; any failure goes to
        /// the shared exception handler.
        /// </summary>
        async void ConfirmMeterReadingDialog(int meterId, string meterValue, string filePath)
        {
            try
            {
                PictureData pictureData = null;
                await Task.Run(() =>
                {
                    using (var bitmap = ImageHelper.GetBitmapFromFile(filePath))
                    {
                        pictureData = ImageHelper.ConvertBitmapToPictureData(bitmap);
                    }
                });
                await _viewModel.SetMeterValue(meterId, meterValue);
                await _viewModel.SetMeterReadingMultimedium(meterId, pictureData);
                await LoadDataAsync();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, Context);
            }
        }

        public void OnClick(View view)
        {
            _addMeterFragmentHelper.AddMeter(view);
        }
    }
}
