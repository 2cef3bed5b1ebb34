/*
 * Shows, adds and opens the pictures and videos linked to one structure, issue or inspection check
 * point, or to none of them. New stores the options in Arguments and OnCreate reads them back.
 * OnCreateView builds a hidden layout. On resume, LoadDataAsync initializes the view model and
 * LoadView shows the list on the UI thread. Camera shots arrive through OnPictureTaken and gallery
 * picks through OnActivityResult. Each is squared off the UI thread, added through the view model
 * and followed by a refresh. CheckMaxImagesExceeded hides the add icons and closes the camera once
 * the image limit is reached.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlertDialog = Android.App.AlertDialog;

namespace Milanor.Building.App.Droid.Components.Multimedia
{
    /// <summary>
    /// Acts as the click listener for both add icons and as the image handler the camera fragment
    /// calls back into.
    /// </summary>
    public class MultimediaFragment : DialogFragment, View.IOnClickListener, IImageHandler
    {
        #region Attributes

        private const string StructureIdParam = "StructureIdParam";
        private const string IssueIdParam = "IssueIdParam";
        private const string InspectionCheckPointIdParam = "InspectionCheckPointIdParam";
        private const string EnabledParam = "EnabledParam";
        private const string ShowAsPanelParam = "ShowAsPanelParam";
        private const string ShowCamerAtStartParam = "ShowCamerAtStartParam";
        private const string MaxImagesParam = "MaxImagesParam";

        private MultimediaListView _multimediaView;
        private ImageView _takePhotoImageView;
        private ImageView _pickPhotoFromGalleryImageView;
        private ViewGroup _layout;
        private CameraFragment _cameraFragment;
        private TextView _placeHolderView;
        private LinearLayout _iconsLayout;
        private string _title;
        private int? _structureId;
        private int? _issueId;
        private int? _inspectionCheckPointId;
        private bool _showAsPanel;
        private bool _enabled;
        private bool _showCameraAtStart;
        /// <summary>
        /// Ensures the camera opens automatically only on the first LoadView after creation, even
        /// though LoadView runs on every reload.
        /// </summary>
        private bool _isFirstFragmentAppear = true;
        /// <summary>
        /// A per-fragment image limit. It is checked before the view model's own limit in
        /// CheckMaxImagesExceeded.
        /// </summary>
        private int? _maxImages;
        private int Padding => Resources.PaddingMedium();
        /// <summary>
        /// Resolved lazily in LoadDataAsync, so it stays null until the first load.
        /// </summary>
        private MultimediaViewModel ViewModel { get; set; }
        #endregion

        #region Public Methods
        
        public WeakReference<IDialogFragmentHandler> DialogFragmentHandler { get; set; }
        public WeakReference<IMultimediaHandler> MultimediaHandler { get; set; }
        public List<Multimedium> Multimedia => ViewModel?.Multimedia; 

        /// <summary>
        /// Create instances here rather than with the constructor, because OnCreate reads every
        /// option from the Arguments bundle built in this method.
        /// </summary>
        public static MultimediaFragment New(int? structureId = null, int? issueId = null, int? inspectionCheckPointId = null, bool enabled = true, bool showAsPanel = true, bool showCameraAtStart = false, int? maxImages = null)
        {
            Bundle bundle = new Bundle();
            bundle.PutNullableInt(StructureIdParam, structureId);
            bundle.PutNullableInt(IssueIdParam, issueId);
            bundle.PutNullableInt(InspectionCheckPointIdParam, inspectionCheckPointId);
            bundle.PutBoolean(EnabledParam, enabled);
            bundle.PutBoolean(ShowAsPanelParam, showAsPanel);
            bundle.PutBoolean(ShowCamerAtStartParam, showCameraAtStart);
            bundle.PutNullableInt(MaxImagesParam, maxImages);

            return new MultimediaFragment()
            {
                Arguments = bundle
            };
        }

        /// <summary>
        /// Changes the linked item after creation. The new ids are also written into Arguments, so
        /// a recreated fragment keeps them, and the list is reloaded at once. The display options
        /// and the image limit are left as they were.
        /// </summary>
        public void UpdateValues(int? structureId = null, int? issueId = null, int? inspectionCheckPointId = null, bool enabled = true)
        {
            _structureId = structureId;
            _issueId = issueId;
            _inspectionCheckPointId = inspectionCheckPointId;
            _enabled = enabled;

            // A null id is stored as -1, which GetNullableInt reads back as null.
            Arguments?.PutInt(StructureIdParam, structureId ?? -1);
            Arguments?.PutInt(IssueIdParam, issueId ?? -1);
            Arguments?.PutInt(InspectionCheckPointIdParam, inspectionCheckPointId ?? -1);
            Arguments?.PutBoolean(EnabledParam, enabled);

            LoadDataAsync();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Arguments must be set, as New does, or these reads fail.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _structureId = Arguments.GetNullableInt(StructureIdParam);
            _issueId = Arguments.GetNullableInt(IssueIdParam);
            _inspectionCheckPointId = Arguments.GetNullableInt(InspectionCheckPointIdParam);
            _enabled = Arguments.GetBoolean(EnabledParam);
            _showAsPanel = Arguments.GetBoolean(ShowAsPanelParam);
            _showCameraAtStart = Arguments.GetBoolean(ShowCamerAtStartParam);
            _maxImages = Arguments.GetNullableInt(MaxImagesParam);
        }

        /// <summary>
        /// Builds either a titled panel or a plain vertical layout around the shared body. The
        /// layout starts hidden and stays so until LoadView decides whether there is anything to
        /// show.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (_showAsPanel)
            {
                _layout = new PanelView(Context)
                {
                    Title = Title ?? Localization.Media
                };
            }
            else
            {
                _layout = new LinearLayout(Context)
                {
                    Orientation = Orientation.Vertical,
                    LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                };
                // Padding is applied on three sides only; the end side is left at zero.
                _layout.SetPadding(Padding, Padding, 0, Padding);
            }
            _layout.Visibility = ViewStates.Gone;

            var view = inflater.Inflate(Resource.Layout.MultimediaFragmentDialogBody, container, false);
            _layout.AddView(view);
            _iconsLayout = view.FindViewById<LinearLayout>(Resource.Id.IconsLayout);
            _placeHolderView = view.FindViewById<TextView>(Resource.Id.PlaceHolderView);
            _multimediaView = view.FindViewById<MultimediaListView>(Resource.Id.MultimediaListView);
            _multimediaView.MultimediaAdapter.ItemClickEventHandler += ItemClickEventHandler;
            // The items are shown in their stored order and cannot be reordered here.
            _multimediaView.IsSortable = false;

            _takePhotoImageView = view.FindViewById<ImageView>(Resource.Id.TakePictureIconView);
            // Both add icons start hidden; CheckMaxImagesExceeded reveals them once the view model
            // is loaded.
            _takePhotoImageView.Visibility = ViewStates.Gone;
            _takePhotoImageView.SetOnClickListener(this);
            _pickPhotoFromGalleryImageView = view.FindViewById<ImageView>(Resource.Id.PickPictureFromGalleryIconView);
            _pickPhotoFromGalleryImageView.Visibility = ViewStates.Gone;
            _pickPhotoFromGalleryImageView.SetOnClickListener(this);

            // Issue media use a different arrangement. The icons are centred vertically, the list
            // is pinned to the start with room kept at the end for the icons, and the placeholder
            // text is set for the empty case handled in LoadView.
            if (_issueId != null)
            {
                var iconsLayoutParams = (RelativeLayout.LayoutParams)_iconsLayout.LayoutParameters;
                iconsLayoutParams.RemoveRule(LayoutRules.AlignParentStart);
                iconsLayoutParams.AddRule(LayoutRules.CenterVertical);

                var multimediaViewParams = (RelativeLayout.LayoutParams)_multimediaView.LayoutParameters;
                multimediaViewParams.AddRule(LayoutRules.AlignParentStart);
                multimediaViewParams.MarginEnd = Resources.IconXLarge();
                _multimediaView.LayoutParameters = multimediaViewParams;

                _placeHolderView.Text = Localization.Media;

                var small = Context.Resources.PaddingSmall();
                var medium = Context.Resources.PaddingMedium();
                _takePhotoImageView.SetPadding(small, small, small, small);
            }

            return _layout;
        }

        /// <summary>
        /// Reloads every time the fragment resumes, so changes made while it was in the background
        /// show up.
        /// </summary>
        public override void OnResume()
        {
            LoadDataAsync();

            base.OnResume();
        }

        public override void OnDestroyView()
        {
            // Detaches the adapter handler so item clicks no longer reach this fragment once its
            // view is gone.
            _multimediaView.MultimediaAdapter.ItemClickEventHandler -= ItemClickEventHandler;

            base.OnDestroyView();

            DialogFragmentHandler?.TryGetTarget()?.OnDialogDestroyed();
        }

        public void OnClick(View v)
        {
            if (v.Id == Resource.Id.TakePictureIconView)
            {
                ShowCameraView();
            }
            if (v.Id == Resource.Id.PickPictureFromGalleryIconView)
            {
                // Reading from the gallery needs storage permission. When it is missing, the
                // request is made with code 0, and OnRequestPermissionsResult opens the gallery if
                // it is granted.
                if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(Context, Android.Manifest.Permission.ReadExternalStorage) != (int)Permission.Granted)
                {
                    RequestPermissions(new[] { Android.Manifest.Permission.ReadExternalStorage }, 0);
                }
                else
                {
                    MultimediaHelper.TryToPickPhotoFromGallery(this);
                }
            }
        }

        /// <summary>
        /// The IsAdded and tag checks keep a second camera dialog from being shown while one is
        /// open. The camera is set up after Show, with the current image count and limit.
        /// </summary>
        public void ShowCameraView()
        {
            InitializeCameraFragmentIfNeeded();

            if (!_cameraFragment.IsAdded && ChildFragmentManager.FindFragmentByTag("CameraFragmentDialog") == null)
            {
                _cameraFragment.Show(ChildFragmentManager, "CameraFragmentDialog");
                SetupCameraFragment();
            }
        }

        /// <summary>
        /// Opens the camera and, after a fixed delay, puts a non-cancelable notice over it. The
        /// notice's Back button closes the camera again.
        /// </summary>
        public async void ShowQRCamera()
        {
            InitializeCameraFragmentIfNeeded();
            if (!_cameraFragment.IsAdded && ChildFragmentManager.FindFragmentByTag("CameraFragmentDialog") == null)
            {
                // Task.Run only moves off the calling thread; the Show call itself is posted back
                // to the UI thread.
                await Task.Run(async () => this.RunOnUiThread(() => _cameraFragment.Show(ChildFragmentManager, "CameraFragmentDialog")));
                //Hack to avoid error on Start camera asynchronously event
                await Task.Delay(750);
                this.RunOnUiThread(() =>
                {
                    AlertDialog.Builder alert = new AlertDialog.Builder(Context);
                    alert.SetCancelable(false);
                    alert.SetTitle(Localization.FeatureNotActivated);
                    alert.SetMessage(Localization.FeatureNotActivatedDescription);
                    alert.SetPositiveButton(Localization.Back, (sender, args) => HideCameraView());
                    alert.Show();
                });
            }
        }

        public void HideCameraView()
        {
            // Does nothing if the camera was never created.
            _cameraFragment?.Dismiss();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Only the first result of the code 0 request made in OnClick is checked; a denial
            // simply does nothing.
            if (requestCode == 0 && grantResults.Length > 0 &&
                grantResults[0] == Permission.Granted)
            {
                MultimediaHelper.TryToPickPhotoFromGallery(this);
            }

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Returning from full screen always reloads, even when cancelled, because the item may
            // have been edited or deleted there. This check therefore comes before the cancel
            // check.
            if (requestCode == MultimediaHelper.ShowFullScreenMultimediaCode)
            {
                LoadDataAsync();
                return;
            }

            // A result code of 0 means the user cancelled, so there is no data to process.
            if (resultCode == 0)
                return;

            if (requestCode == MultimediaHelper.PickImageRequestCode)
            {
                Android.Net.Uri uri = data.Data;

                // The image is squared and stored before listeners are told and the list is
                // reloaded.
                await ComputeImageFile(uri);

                MultimediaHandler?.TryGetTarget()?.OnMultimediaUpdated();

                CheckMaxImagesExceeded();
                LoadDataAsync();
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Gives the camera the current count and the view model's limit, with 0 when it has none.
        /// When the list is not empty, the camera may also get a starting preview from the last
        /// item.
        /// </summary>
        private void SetupCameraFragment()
        {
            _cameraFragment.ImageCounter = ViewModel.Multimedia.Count;
            _cameraFragment.MaxImageCount = ViewModel.MaximumImages.GetValueOrDefault();
            if (!ViewModel.Multimedia.Any())
                return;

            Multimedium lastMultimedium = ViewModel.Multimedia.Last();
            // This applies only when the last item has a file and at least one of its two paths is
            // empty. The snapshot path is preferred, and the local path is used when the snapshot
            // path is null.
            if (lastMultimedium.HasFile && (string.IsNullOrEmpty(lastMultimedium.LocalFilePath) || string.IsNullOrEmpty(lastMultimedium.VideoSnapshotLocalFilePath)))
                _cameraFragment.InitialImageFilePath = lastMultimedium.VideoSnapshotLocalFilePath  ?? lastMultimedium.LocalFilePath;
        }

        private void InitializeCameraFragmentIfNeeded()
        {
            if (_cameraFragment != null)
                return;

            // The camera holds this fragment only weakly and may capture several pictures per
            // session.
            _cameraFragment = CameraFragment.New(new WeakReference<IImageHandler>(this), CaptureMode.Multiple);
        }

        /// <summary>
        /// An index outside the list is ignored. An item opens full screen only if it has a file
        /// and either needs no annotation or already has its edited file. The result comes back
        /// through OnActivityResult under ShowFullScreenMultimediaCode.
        /// </summary>
        private void ItemClickEventHandler(object sender, int index)
        {
            Multimedium multimedium = ViewModel.Multimedia.ElementAtOrDefault(index);

            if (multimedium == null)
                return;

            if (multimedium.HasFile && (!multimedium.WithAnnotation || multimedium.HasEditedFile))
            {
                StartActivityForResult(FullScreenMultimediaActivity.New(Context, _structureId, _issueId, _inspectionCheckPointId, multimedium.Id, _enabled), MultimediaHelper.ShowFullScreenMultimediaCode);
                return;
            }
        }

        /// <summary>
        /// Turns raw camera bytes into a stored square image. Rotation, squaring and encoding run
        /// on a worker thread, and the square's width serves as both dimensions. Errors are
        /// reported rather than thrown, so OnPictureTaken still goes on to refresh.
        /// </summary>
        private async Task ComputeImageBytes(byte[] bytes)
        {
            try
            {
                PictureData pictureData = null;
                await Task.Run(() =>
                {
                    using (Bitmap rotatedBitmap = ImageHelper.GetRotatedBitmap(bytes))
                    {
                        Bitmap squareBitmap = ImageHelper.SquareBitmap(rotatedBitmap);
                        int newBitmapDimension = squareBitmap.Width;
                        byte[] squaredBitmapBytes = ImageHelper.BitmapToByteArray(squareBitmap);
                        pictureData = new PictureData(squaredBitmapBytes, newBitmapDimension, newBitmapDimension);
                    }
                });

                if (pictureData != null)
                {
                    // The new file becomes the camera's starting preview, so the next shot shows
                    // the latest picture.
                    Multimedium multimedium = await ViewModel.AddMultimedium(pictureData);
                    if (_cameraFragment != null)
                        _cameraFragment.InitialImageFilePath = multimedium?.LocalFilePath;
                }
            }
            catch (Exception e)
            {   
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        /// <summary>
        /// Works like ComputeImageBytes but decodes from a gallery Uri and skips the rotation step.
        /// </summary>
        private async Task ComputeImageFile(Android.Net.Uri fileUri)
        {
            try
            {
                PictureData pictureData = null;
                await Task.Run(() =>
                {
                    using (Bitmap bitmap = MultimediaHelper.GetBitmapFromUri(Context, fileUri))
                    {
                        Bitmap squareBitmap = ImageHelper.SquareBitmap(bitmap);
                        int newBitmapDimension = squareBitmap.Width;
                        byte[] squaredBitmapBytes = ImageHelper.BitmapToByteArray(squareBitmap);
                        pictureData = new PictureData(squaredBitmapBytes, newBitmapDimension, newBitmapDimension);
                    }
                });

                if (pictureData != null)
                {
                    await ViewModel.AddMultimedium(pictureData);
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        /// <summary>
        /// Async void, so every failure must be caught here. The id checks run in a fixed order:
        /// structure first, then issue, then check point, then no link. If several ids are set,
        /// only the first one is used.
        /// </summary>
        private async void LoadDataAsync()
        {
            if (ViewModel == null)
                ViewModel = IocConfig.Resolve<MultimediaViewModel>();

            try
            {
                if (_structureId != null)
                {
                    await ViewModel.InitFromStructureAsync(_structureId.Value);
                }
                else if (_issueId != null)
                {
                    await ViewModel.InitFromIssueAsync(_issueId.Value);
                }
                else if (_inspectionCheckPointId != null)
                {
                    await ViewModel.InitFromInspectionCheckPointAsync(_inspectionCheckPointId.Value);
                }
                else
                {
                    await ViewModel.InitWithoutLinkAsync();
                }

                // LoadView is only reached after a successful initialization.
                LoadView();
            }
            catch (Exception e)
            {   
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        /// <summary>
        /// A title set before the view exists is stored and used when the panel is built in
        /// OnCreateView. A title set later is pushed to the panel at once; the plain layout has no
        /// title.
        /// </summary>
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                if (_layout is PanelView panelView)
                    panelView.Title = value;
            }
        }

        /// <summary>
        /// All view changes are posted to the UI thread, because this runs after awaited work.
        /// </summary>
        private void LoadView()
        {
            System.Action action = new System.Action(() =>
            {
                if (_isFirstFragmentAppear && _enabled && _showCameraAtStart && ViewModel.Multimedia?.Count == 0)
                {
                    ShowCameraView();
                }
                _isFirstFragmentAppear = false;

                CheckMaxImagesExceeded();

                _multimediaView.IsIssueMedia = _issueId != null;
                // When the list is empty, the placeholder is made visible only for issue media;
                // otherwise its visibility is left unchanged.
                if (ViewModel.Multimedia.Count != 0)
                {
                    _placeHolderView.Visibility = ViewStates.Gone;
                }
                else if(_issueId != null)
                {
                    _placeHolderView.Visibility = ViewStates.Visible;
                }
                _multimediaView.Multimedia = ViewModel.Multimedia;
                // When editing is disabled, the whole block stays hidden unless there is at least
                // one item to show.
                _layout.Visibility = _enabled || ViewModel.Multimedia?.Any() == true ? ViewStates.Visible : ViewStates.Gone;
            });
            this.RunOnUiThread(action);
        }
        
        /// <summary>
        /// The image views can still be null when no view has been created yet, so each one is
        /// checked before use.
        /// </summary>
        private void CheckMaxImagesExceeded()
        {
            if (ViewModel != null)
            {
                // The per-fragment limit wins when it is set and reached. With a limit of 3 and 3
                // items, the result is true. With no limit set, or with fewer items, the view
                // model's own check decides.
                bool maximumImagesReached = _maxImages != null && Multimedia?.Count >= _maxImages ? true : ViewModel.IsMaximumImagesReached();
                if (_takePhotoImageView != null)
                    _takePhotoImageView.Visibility = _enabled && !maximumImagesReached ? ViewStates.Visible : ViewStates.Gone;
                if (_pickPhotoFromGalleryImageView != null)
                    _pickPhotoFromGalleryImageView.Visibility = _enabled && ViewModel.AllowFromLibrary && !maximumImagesReached ? ViewStates.Visible : ViewStates.Gone;
                // An open camera is closed as soon as the limit is reached.
                if (maximumImagesReached)
                    _cameraFragment?.Dismiss();
            }
        }

        #endregion

        #region IImageHandler implementation

        /// <summary>
        /// Called by the camera for each captured picture. The list is redrawn from the view model
        /// without re-initializing it.
        /// </summary>
        public async void OnPictureTaken(byte[] pictureBytes)
        {
            await ComputeImageBytes(pictureBytes);
            MultimediaHandler?.TryGetTarget()?.OnMultimediaUpdated();

            LoadView();
        }

        /// <summary>
        /// A reload is triggered once the camera dialog closes.
        /// </summary>
        public void OnDialogDismissed()
        {
            LoadDataAsync();
        }

        #endregion
    }
}
