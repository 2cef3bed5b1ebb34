/*
 * A bottom-anchored dialog for taking photos with a live camera preview, a flash toggle and, in
 * multiple-capture mode, a running picture count. New stores the capture mode in the arguments,
 * and OnCreate reads it back. PopulateView inflates the layout and asks for camera permission if
 * needed, and OpenCameraApiFragment then places the preview child fragment and wires the buttons.
 * Each captured picture comes back through ICameraHandler.OnPictureTaken, which updates the
 * counter and passes the bytes to the weakly held IImageHandler. Dismissal, whether by the close
 * button, a limit, single mode or a camera error, is also reported to that handler.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Hardware.Camera2;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using BumpTech.GlideLib;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using System.Linq;
using AUri = Android.Net.Uri;
using Activity = Android.App.Activity;

namespace Milanor.Building.App.Droid.Components.Multimedia
{
    public class CameraFragment : DialogFragment, View.IOnClickListener, ICameraHandler
    {
        /// <summary>
        /// Child fragment that shows the preview and takes pictures; null until the camera
        /// permission is granted and OpenCameraApiFragment has run.
        /// </summary>
        CameraApiFragment _cameraFragment;
        ImageView _takePictureButton;
        ImageView _lastCapturedImageView;
        TextView _closeTextView;
        TextView _picturesCounterBadgeTextView;
        int _largeMarginValue;
        string _initialImageFilePath;
        CaptureMode _captureMode;
        /// <summary>
        /// The flash mode starts at auto and survives view rebuilds, because OpenCameraApiFragment
        /// and UpdateFlashView both read it.
        /// </summary>
        ControlAEMode _flashMode = ControlAEMode.OnAutoFlash;
        ImageView _flashModeButton;

        const string CaptureTypeParam = "CaptureTypeParam";

        /// <summary>
        /// The handler is held weakly, so this dialog does not keep it alive; every use goes
        /// through TryGetTarget and skips a collected target.
        /// </summary>
        public WeakReference<IImageHandler> ImageHandler { private get; set; }

        /// <summary>
        /// Pictures taken so far; the caller may seed it, and only multiple mode increments it.
        /// </summary>
        public int ImageCounter { get; set; }

        /// <summary>
        /// A value of zero or less means no limit (see MaxImagesExceeded).
        /// </summary>
        public int MaxImageCount { get; set; }
        public string InitialImageFilePath
        {
            get => _initialImageFilePath;
            // The setter loads the image at once when the view exists; otherwise SetInitialImage
            // does nothing and PopulateView loads it later.
            set
            {
                _initialImageFilePath = value;
                SetInitialImage();
            }
        }

        public void OnClick(View view)
        {
            if (view == _takePictureButton)
            {
                _cameraFragment?.TakePicture();
            }
            else if (view == _closeTextView)
            {
                Dismiss();
            }
            else if (view == _flashModeButton)
            {
                UpdateFlashMode();
            }
        }

        /// <summary>
        /// The capture mode goes into the arguments Bundle so it survives fragment recreation,
        /// while the handler is only set as a property.
        /// </summary>
        public static CameraFragment New(WeakReference<IImageHandler> imageHandler, CaptureMode captureMode = CaptureMode.Multiple)
        {
            var arguments = new Bundle();
            arguments.PutInt(CaptureTypeParam, (int)captureMode);
            return new CameraFragment()
            {
                Arguments = arguments,
                ImageHandler = imageHandler
            };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _captureMode = (CaptureMode)Arguments.GetInt(CaptureTypeParam);
            _largeMarginValue = Resources.MarginLarge();
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            // Retaining the instance keeps fields such as ImageCounter and _flashMode across
            // activity recreation.
            RetainInstance = true;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (Dialog?.Window != null) Dialog.Window.Attributes.WindowAnimations = Resource.Style.Animation;
        }

        public override void OnStart()
        {
            base.OnStart();

            // Only a dialog presentation gets its window sized: full width, content height, no
            // background, pinned to the bottom.
            if (Dialog == null) return;

            Dialog.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            Dialog.Window.SetBackgroundDrawable(null);
            Dialog.Window.SetGravity(GravityFlags.Bottom);
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            // The handler is told before base dismissal runs.
            var weakReference = ImageHandler;
            if (weakReference != null)
            {
                var handler = weakReference.TryGetTarget();
                handler?.OnDialogDismissed();
            }

            base.OnDismiss(dialog);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return PopulateView(inflater, container);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Only a granted answer to the camera request opens the preview; a denial, an empty
            // result array or any other request code shows the error toast and dismisses the
            // dialog.
            if (requestCode == MultimediaHelper.RequestCameraPermissionCode && grantResults.Length > 0 && grantResults[0] == Permission.Granted)
            {
                OpenCameraApiFragment();
            }
            else
            {
                OnCameraError();
            }

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            var layoutInflater = LayoutInflater.From(Activity);
            // The layout is rebuilt into the existing root view, which also repeats the permission
            // check and replaces the preview child fragment.
            PopulateView(layoutInflater, (ViewGroup)View);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
        }

        View PopulateView(LayoutInflater layoutInflater, ViewGroup viewGroup)
        {
            // Removing the old children first keeps a rebuild from stacking a second layout on top
            // of the first.
            viewGroup?.RemoveAllViewsInLayout();

            var view = layoutInflater.Inflate(Resource.Layout.fragment_camera, viewGroup);
            var focusFrameLayout = view.FindViewById<FrameLayout>(Resource.Id.focusFrameLayout);
            _flashModeButton = view.FindViewById<ImageView>(Resource.Id.flashModeImageView);
            _takePictureButton = view.FindViewById<ImageView>(Resource.Id.takePictureImageView);
            _lastCapturedImageView = view.FindViewById<ImageView>(Resource.Id.lastCapturedImageView);
            _closeTextView = view.FindViewById<TextView>(Resource.Id.closeTextView);
            _picturesCounterBadgeTextView = view.FindViewById<TextView>(Resource.Id.picturesCounterBadgeTextView);


            var permission = ContextCompat.CheckSelfPermission(Context, Android.Manifest.Permission.Camera);
            if (permission != Permission.Granted)
            {
                // The answer arrives in OnRequestPermissionsResult, and that method opens the
                // preview.
                RequestPermissions(new[] { Android.Manifest.Permission.Camera }, MultimediaHelper.RequestCameraPermissionCode);
            }
            else
            {
                OpenCameraApiFragment();
            }

            // The preview frame is a square whose side is the short screen edge minus a large
            // margin on each side, centered horizontally.
            var size = GetCameraHolderSize();
            var layoutParams = new RelativeLayout.LayoutParams(size, size);
            layoutParams.SetMargins(_largeMarginValue, _largeMarginValue, _largeMarginValue, _largeMarginValue);
            layoutParams.AddRule(LayoutRules.CenterHorizontal);

            focusFrameLayout.LayoutParameters = layoutParams;
            _picturesCounterBadgeTextView.Text = ImageCounter.ToString();
            // Single mode hides the last-picture thumbnail and the counter badge.
            _lastCapturedImageView.Visibility = _captureMode == CaptureMode.Single ? ViewStates.Invisible : ViewStates.Visible;
            _picturesCounterBadgeTextView.Visibility = _captureMode == CaptureMode.Single ? ViewStates.Invisible : ViewStates.Visible;
            // The flash button is removed from layout on devices that report no camera flash.
            _flashModeButton.Visibility = Context.PackageManager.HasSystemFeature(PackageManager.FeatureCameraFlash) ? ViewStates.Visible : ViewStates.Gone;
            UpdateFlashView();
            SetInitialImage();

            return view;
        }

        /// <summary>
        /// Click listeners are attached only here, so the buttons react only after the camera has
        /// opened. The Handler and the flash mode are set on the new child right after the
        /// asynchronous Commit.
        /// </summary>
        void OpenCameraApiFragment()
        {
            var transaction = ChildFragmentManager.BeginTransaction();
            _cameraFragment = new CameraApiFragment();
            transaction.Replace(Resource.Id.focusFrameLayout, _cameraFragment, "camera").Commit();
            _cameraFragment.Handler = new WeakReference<ICameraHandler>(this);
            _cameraFragment.UpdateControlMode(_flashMode);
            _closeTextView.Text = Localization.Close;
            _flashModeButton.SetOnClickListener(this);
            _takePictureButton.SetOnClickListener(this);
            _closeTextView.SetOnClickListener(this);
        }

        /// <summary>
        /// The short raw screen edge is used in both orientations. For example, on 1080x1920 with a
        /// 32px margin, height is greater, so the result is 1080 - 64 = 1016.
        /// </summary>
        int GetCameraHolderSize()
        {
            if (ScreenHelper.RawHeight > ScreenHelper.RawWidth)
                return ScreenHelper.RawWidth - 2 * _largeMarginValue;
            else
                return ScreenHelper.RawHeight - 2 * _largeMarginValue;
        }

        /// <summary>
        /// The flash mode cycles auto → off → always → auto. The preview is updated when it exists,
        /// and the button icon is refreshed either way.
        /// </summary>
        void UpdateFlashMode()
        {
            switch (_flashMode)
            {
                case ControlAEMode.OnAutoFlash:
                    _flashMode = ControlAEMode.Off;
                    break;
                case ControlAEMode.Off:
                    _flashMode = ControlAEMode.OnAlwaysFlash;
                    break;
                case ControlAEMode.OnAlwaysFlash:
                    _flashMode = ControlAEMode.OnAutoFlash;
                    break;
            }

            _cameraFragment?.UpdateControlMode(_flashMode);
            UpdateFlashView();
        }

        void UpdateFlashView()
        {
            // The button is null until the first PopulateView, so early calls do nothing.
            if (_flashModeButton != null)
            {
                switch (_flashMode)
                {
                    case ControlAEMode.OnAutoFlash:
                        _flashModeButton.SetImageResource(Resource.Drawable.flashAuto);
                        break;
                    case ControlAEMode.Off:
                        _flashModeButton.SetImageResource(Resource.Drawable.flashOff);
                        break;
                    case ControlAEMode.OnAlwaysFlash:
                        _flashModeButton.SetImageResource(Resource.Drawable.flashOn);
                        break;
                }
            }
        }

        void SetInitialImage()
        {
            // Glide loads the path into the thumbnail, but only once the view exists and the
            // fragment has a Context.
            if (_lastCapturedImageView != null && Context != null)
                Glide.With(Context)
                         .Load(InitialImageFilePath)
                         .Into(_lastCapturedImageView);
        }

        public void OnPictureTaken(byte[] pictureBytes)
        {
            // The work is posted to the UI thread because it changes views and may dismiss the
            // dialog.
            Activity.RunOnUiThread(() =>
            {
                // A picture that arrives after the limit is reached is dropped: the dialog closes
                // and the handler is not called.
                if (MaxImagesExceeded())
                {
                    Dismiss();
                    return;
                }

                // Single mode closes right away but still delivers the picture below; multiple
                // mode counts it and updates the badge.
                if (_captureMode == CaptureMode.Single)
                {
                    Dismiss();
                }
                else
                {
                    ImageCounter++;
                    _picturesCounterBadgeTextView.Text = ImageCounter.ToString();
                }

                var weakReference = ImageHandler;
                if (weakReference != null)
                {
                    var handler = weakReference.TryGetTarget();
                    handler?.OnPictureTaken(pictureBytes);
                }

                // The check is repeated after counting. For example, with a limit of 3 and a
                // counter of 2, the first check passes, the counter becomes 3, the picture is
                // delivered, and then the dialog closes.
                if (MaxImagesExceeded()) Dismiss();
            });
        }

        bool MaxImagesExceeded()
        {
            return MaxImageCount > 0 && ImageCounter >= MaxImageCount;
        }

        public void OnCameraError()
        {
            Toast.MakeText(Activity, Localization.CameraAccessError, ToastLength.Long).Show();
            Dismiss();
        }
    }
}
