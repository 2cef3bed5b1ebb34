/*
 * An image tile that shows either a placeholder icon or a picture, and lets the user add a picture
 * or open a stored one. While MultimediumId is null, a tap offers the camera, the library or both,
 * according to the PictureMode flags. Camera pictures arrive through OnPictureTaken from a
 * CameraFragment dialog, and library picks come back through a temporary
 * AuxiliaryMultimediumFragment that calls SetImage(Uri). Both paths convert the image to
 * PictureData off the UI thread, display it and report it to MultimediumHandler. When an id is
 * set, a tap opens the full-screen activity, and returning from it clears the id through
 * OnImageUpdated.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using BumpTech.GlideLib;
using BumpTech.GlideLib.Load.Engines;
using BumpTech.GlideLib.Requests;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using Java.IO;
using Xamarin.Essentials;
using String = System.String;
using Uri = Android.Net.Uri;

namespace Milanor.Building.App.Droid.Components.Multimedia;

public class MultimediumView : IconView
    , View.IOnClickListener
    , IMultimediumAuxiliaryHandler
    , IImageHandler
{
    /// <summary>
    /// Created on the first camera use and reused afterwards.
    /// </summary>
    private CameraFragment _cameraFragment;

    /// <summary>
    /// Remembers the last icon that was set, so DisplayEmpty can restore it; null falls back to the
    /// default add icon.
    /// </summary>
    private int? _iconResource;

    /// <summary>
    /// Set only by SetImage(Multimedium) and cleared by OnImageUpdated; it decides whether a tap
    /// adds a picture or opens the stored one.
    /// </summary>
    public int? MultimediumId { get; private set; }

    public WeakReference<IMultimediumHandler> MultimediumHandler { get; set; }

    public PictureMode PictureMode { get; set; } = PictureMode.Library;

    public override int IconResource
    {
        set
        {
            _iconResource = value;
            base.IconResource = value;
        }
    }

    public MultimediumView(Context context) : base(context)
    {
        Initialize();
    }

    public MultimediumView(Context context, IAttributeSet attrs) : base(context, attrs)
    {
        Initialize();
    }

    public MultimediumView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
    {
        Initialize();
    }

    private void Initialize()
    {
        DisplayEmpty();

        this.SetOnClickListener(this);

        this.SetScaleType(ScaleType.FitCenter);
    }

    public void DisplayEmpty()
    {
        IconResource = _iconResource ?? Resource.Drawable.ic_add_box_primary_56dp;
        // The placeholder is tinted grey when the view is disabled; the picture paths clear the
        // tint with SetColorFilter(null).
        SetColorResource(Enabled ? Resource.Color.md_white_1000 : Resource.Color.md_grey_500);
    }

    public void OnClick(View v)
    {
        if (MultimediumId is null)
        {
            // Disabled state blocks only adding a picture; with a stored item, the full-screen
            // view still opens and receives Enabled.
            if (Enabled)
            {
                // Both flags show a choice dialog, while a mode with neither flag does nothing.
                if (PictureMode.HasFlag(PictureMode.Camera) && PictureMode.HasFlag(PictureMode.Library))
                {
                    ShowPhotoEditDialog();
                }
                else if (PictureMode.HasFlag(PictureMode.Camera))
                {
                    OpenCamera();
                }
                else if (PictureMode.HasFlag(PictureMode.Library))
                {
                    OpenLibrary();
                }
            }
        }
        else
        {
            var fragment = this.CreateAuxiliary();

            if (fragment is null)
            {
                return;
            }

            // Started from the auxiliary fragment, so the ShowFullScreenMultimediaCode result
            // arrives there and comes back here as OnImageUpdated.
            fragment.StartActivityForResult(FullScreenMultimediaActivity.New(Context,
                selectedMultimediumId: MultimediumId, enabled: Enabled), MultimediaHelper.ShowFullScreenMultimediaCode);
        }
    }

    private void ShowPhotoEditDialog()
    {
        var items = new[] { Localization.Camera, Localization.Library };

        var dlg = new AlertDialog.Builder(Context)
            .SetTitle($"{string.Format(Localization.EditItem, Localization.Picture)} ")
            .SetCancelable(true)
            .SetItems(items, OnItemSelected)
            .SetNegativeButton(Localization.Cancel, (_, _) => { })
            .Create();

        dlg.Show();
    }

    private void OnItemSelected(object o, DialogClickEventArgs e)
    {
        switch (e.Which)
        {
            // The cases follow the order of the items array: 0 is Camera and 1 is Library.
            case 0:
                OpenCamera();
                break;
            case 1:
                OpenLibrary();
                break;
        }
    }

    private void OpenCamera()
    {
        var activity = this.Activity();

        if (activity is null)
        {
            return;
        }

        InitializeCameraFragmentIfNeeded();

        // Checking both IsAdded and the tag keeps quick repeated taps from showing the dialog
        // twice.
        if (!_cameraFragment.IsAdded && activity.SupportFragmentManager.FindFragmentByTag("CameraFragmentDialog") is null)
        {
            _cameraFragment.Show(activity.SupportFragmentManager, "CameraFragmentDialog");
        }
    }

    private void OpenLibrary()
    {
        var fragment = this.CreateAuxiliary();

        if (fragment is null)
        {
            return;
        }

        if (ContextCompat.CheckSelfPermission(Context, Manifest.Permission.ReadExternalStorage) !=
            Permission.Granted)
        {
            // Request code 0 is the code AuxiliaryMultimediumFragment checks before opening the
            // gallery.
            fragment.RequestPermissions(new[] { Manifest.Permission.ReadExternalStorage }, 0);
        }
        else
        {
            MultimediaHelper.TryToPickPhotoFromGallery(fragment);
        }
    }

    private void InitializeCameraFragmentIfNeeded()
    {
        if (_cameraFragment is not null)
        {
            return;
        }

        _cameraFragment = CameraFragment.New(new WeakReference<IImageHandler>(this), CaptureMode.Single);
    }

    public async void OnPictureTaken(byte[] pictureBytes)
    {
        // The dialog is dismissed first. The displayed bitmap is decoded from the converted bytes,
        // so it matches what the handler receives.
        _cameraFragment.Dismiss();

        var pictureData = await ComputeImageBytes(pictureBytes);

        SetImage(BitmapFactory.DecodeByteArray(pictureData.Data, 0, pictureData.Data.Length));

        if (MultimediumHandler is null)
        {
            return;
        }

        MultimediumHandler.TryGetTarget()?.OnUpdateMultimedium(pictureData);
    }

    public void OnDialogDismissed()
    {
    }

    private static async Task<PictureData> ComputeImageBytes(byte[] bytes)
    {
        PictureData pictureData = null;

        await Task.Run(() =>
        {
            // The rotated bitmap is disposed after conversion, so only the PictureData leaves the
            // task.
            using var rotatedBitmap = ImageHelper.GetRotatedBitmap(bytes);
            pictureData = ImageHelper.ConvertBitmapToPictureData(rotatedBitmap);
        });

        return pictureData;
    }

    private Fragment CreateAuxiliary()
    {
        var activity = this.Activity();
        if (activity is null)
        {
            return null;
        }

        var fragmentManager = activity.SupportFragmentManager;

        var fragment = new AuxiliaryMultimediumFragment { Handler = new WeakReference<IMultimediumAuxiliaryHandler>(this) };

        fragmentManager.BeginTransaction()
            .Add(fragment, null)
            .Commit();

        // Runs the add immediately, so the fragment is attached before StartActivityForResult or
        // RequestPermissions is called on it.
        fragmentManager.ExecutePendingTransactions();

        return fragment;
    }

    public void SetImage(Bitmap bitmap)
    {
        if (bitmap is not null)
        {
            SetColorFilter(null);
            SetImageDrawable(new BitmapDrawable(Resources, bitmap));
        }
        else
        {
            DisplayEmpty();
        }
    }

    public async void SetImage(Uri uri)
    {
        PictureData pictureData = null;

        await Task.Run(() =>
        {
            // Decodes and converts on a worker thread, and the bitmap is disposed once it has been
            // converted.
            using var bitmap = MultimediaHelper.GetBitmapFromUri(Context, uri);
            pictureData = ImageHelper.ConvertBitmapToPictureData(bitmap);
        });

        SetImage(BitmapFactory.DecodeByteArray(pictureData.Data, 0, pictureData.Data.Length));

        if (MultimediumHandler is null)
        {
            return;
        }

        MultimediumHandler.TryGetTarget()?.OnUpdateMultimedium(pictureData);
    }

    public void SetImage(Multimedium multimedium)
    {
        // The id is kept even when there is no file, so the placeholder is shown but a tap opens
        // the full-screen view.
        MultimediumId = multimedium?.Id;

        if (multimedium is not null && multimedium.HasFile)
        {
            SetColorFilter(null);

            // Video items show their snapshot, and both caches are skipped so that a file replaced
            // at the same path is loaded again.
            Glide.With(Context)
                .Load(multimedium.VideoSnapshotLocalFilePath ?? multimedium.LocalFilePath)
                .Apply(RequestOptions.SkipMemoryCacheOf(true))
                .Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.None))
                .Into(this);
        }
        else
        {
            DisplayEmpty();
        }
    }

    public void OnImageUpdated()
    {
        // Runs on any return from the full-screen activity, resetting the tile to the placeholder
        // before notifying the handler.
        MultimediumId = null;
        DisplayEmpty();

        if (MultimediumHandler is null)
        {
            return;
        }

        MultimediumHandler.TryGetTarget()?.OnMultimediumUpdated();
    }
}
