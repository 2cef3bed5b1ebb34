using System;
using Android.Graphics;
using Android.Hardware;
using Android.Hardware.Camera2;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Extensions;
#pragma warning disable CS0618

namespace Milanor.Building.App.Droid.Components.Multimedia
{
    /// <summary>
    /// The live camera preview of the camera dialog: it opens the back camera while the page is
    /// resumed and hands every picture taken, as JPEG bytes, to the handler.
    /// </summary>
    public class CameraApiFragment : Fragment, TextureView.ISurfaceTextureListener, Camera.IPictureCallback
    {
        Camera _camera;
        AutoFitTextureView _textureView;
        ControlAEMode _controlMode = ControlAEMode.OnAutoFlash;
        bool _isTakingPicture;

        /// <summary>
        /// Held weakly so the preview does not keep the camera dialog alive.
        /// </summary>
        public WeakReference<ICameraHandler> Handler { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return _textureView = new AutoFitTextureView(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };
        }

        public override void OnResume()
        {
            base.OnResume();

            // The camera is opened once the preview surface exists; it may exist already when the
            // page comes back.
            if (_textureView.IsAvailable)
                OpenCamera(_textureView.SurfaceTexture);
            else
                _textureView.SurfaceTextureListener = this;
        }

        /// <summary>
        /// The camera is given back while the page is away, so other apps can use it.
        /// </summary>
        public override void OnPause()
        {
            CloseCamera();
            base.OnPause();
        }

        void OpenCamera(SurfaceTexture surface)
        {
            if (_camera != null)
                return;

            try
            {
                _camera = Camera.Open();
                if (_camera == null)
                    throw new InvalidOperationException("The device has no back camera");

                ApplyControlMode();
                _camera.SetPreviewTexture(surface);
                _camera.StartPreview();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                CloseCamera();
                Handler?.TryGetTarget()?.OnCameraError();
            }
        }

        void CloseCamera()
        {
            if (_camera == null)
                return;

            _camera.StopPreview();
            _camera.Release();
            _camera = null;
            _isTakingPicture = false;
        }

        /// <summary>
        /// The flash mode: automatic, off or always; it is kept for a camera opened later.
        /// </summary>
        public void UpdateControlMode(ControlAEMode controlMode)
        {
            _controlMode = controlMode;
            ApplyControlMode();
        }

        void ApplyControlMode()
        {
            if (_camera == null)
                return;

            var flashMode = _controlMode switch
            {
                ControlAEMode.Off => Camera.Parameters.FlashModeOff,
                ControlAEMode.OnAlwaysFlash => Camera.Parameters.FlashModeOn,
                _ => Camera.Parameters.FlashModeAuto
            };

            var parameters = _camera.GetParameters();
            // A camera without a flash lists no flash modes.
            if (parameters.SupportedFlashModes?.Contains(flashMode) == true)
            {
                parameters.FlashMode = flashMode;
                _camera.SetParameters(parameters);
            }
        }

        /// <summary>
        /// One picture at a time; a tap while the last one is still being taken is ignored.
        /// </summary>
        public void TakePicture()
        {
            if (_camera == null || _isTakingPicture)
                return;

            _isTakingPicture = true;
            _camera.TakePicture(null, null, this);
        }

        public void OnPictureTaken(byte[] data, Camera camera)
        {
            _isTakingPicture = false;
            // Taking a picture stops the preview; it goes on for the next picture.
            camera.StartPreview();
            Handler?.TryGetTarget()?.OnPictureTaken(data);
        }

        public void OnSurfaceTextureAvailable(SurfaceTexture surface, int width, int height)
        {
            OpenCamera(surface);
        }

        public bool OnSurfaceTextureDestroyed(SurfaceTexture surface)
        {
            CloseCamera();
            return true;
        }

        public void OnSurfaceTextureSizeChanged(SurfaceTexture surface, int width, int height)
        {
        }

        public void OnSurfaceTextureUpdated(SurfaceTexture surface)
        {
        }
    }
}
