/*
 * Hosts a camera reading view that scans a meter counter, saves the captured image and returns the
 * reading to the caller. The caller builds the launch intent with New, passing the meter id and
 * appearance. OnCreate configures the reading view from these extras, OnResume requests camera and
 * storage permissions or enables the view, and OnPause disables it. When readings arrive,
 * OnScanReadings writes the image as a PNG, puts the value, meter id and file path into the result
 * intent and finishes. Camera errors and refused permissions finish the activity without a result
 * intent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Milanor.Building.Common.Translations;
using Pixolus.MeterReading;
using Environment = System.Environment;
using String = Java.Lang.String;

namespace Milanor.Building.App.Droid.Components.Meters;

[Activity(Label = "PixelMeterReadingActivity")]
public class PixoMeterReadingActivity : Activity, IMeterReadingViewListener, ICameraViewListener, Android.Views.View.IOnClickListener
{
    private Pixolus.MeterReading.MeterReadingView _meterReadingView;
    private ImageView _torchButton;
    private Button _cancelButton;

    /// <summary>
    /// Read from the launch extras and echoed back in the result, so the caller can match the
    /// reading to its meter; it is -1 when the extra is absent.
    /// </summary>
    private int _meterId;

    /// <summary>
    /// MeterIdParam is used in both the launch intent and the result, whereas the value and file
    /// path keys appear only in the result.
    /// </summary>
    public const string MeterIdParam = "MeterIdParam";
    public const string MeterValueParam = "MeterValueParam";
    public const string FilePathParam = "FilePathParam";
    private const string MeterAppearanceParam = "MeterAppearanceParam";

    /// <summary>
    /// The caller should start this intent for a result in order to receive the extras set in
    /// OnScanReadings.
    /// </summary>
    public static Intent New(Context context, int meterId, string meterAppearance)
    {
        var intent = new Intent(context, typeof(PixoMeterReadingActivity));

        intent.PutExtra(MeterIdParam, meterId);
        intent.PutExtra(MeterAppearanceParam, meterAppearance);

        return intent;
    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        SetContentView(Resource.Layout.layout_meter_reading);

        _meterReadingView = (Pixolus.MeterReading.MeterReadingView)FindViewById(Resource.Id.meterReadingView);

        _meterId = Intent.GetIntExtra(MeterIdParam, -1);

        string meterAppearanceParam = Intent.GetStringExtra(MeterAppearanceParam);

        // The same string is both parsed into the appearance and compared with the LCD
        // appearance's string value.
        MeterAppearance meterAppearance = MeterAppearance.MeterAppearanceFromString(meterAppearanceParam);
            
        // LCD meters get zero fraction digits; every other appearance gets the other setting.
        int fractionDigits = meterAppearanceParam.Equals(MeterAppearance.Lcd.StringValue) ? 0 : -999;

        _meterReadingView.IntegerDigits = -999;
        _meterReadingView.FractionDigits = fractionDigits;
        _meterReadingView.NumberOfCounters = -999;
        _meterReadingView.TimeoutUnreadableCounter = 0;
        _meterReadingView.TimeoutAfterLastDetection = 0;
        _meterReadingView.Timeout = 0;
        _meterReadingView.Zoom = 1.3;
        _meterReadingView.DebugOverlayVisible = false;
        _meterReadingView.MeterAppearance = meterAppearance;
        // The listeners are registered before OnResume enables the view, so camera and scan
        // callbacks reach this activity.
        _meterReadingView.SetMeterReadingViewListener(this);
        _meterReadingView.SetCameraViewListener(this);

        _cancelButton = FindViewById<Button>(Resource.Id.cancelButton);
        _cancelButton.Text = Localization.Cancel;
        _cancelButton.SetOnClickListener(this);

        _torchButton = FindViewById<ImageView>(Resource.Id.torchButton);
        // Shows the icon for the view's current torch state before the camera reports ready.
        LoadTorchView();
        _torchButton.SetOnClickListener(this);
    }

    protected override void OnResume()
    {
        base.OnResume();

        var list = new List<string>();

        // Both permissions are checked on every resume. Any that are missing are requested
        // together with request code 0, and OnRequestPermissionsResult then enables the view
        // instead.
        if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.Camera) != Permission.Granted)
        {
            list.Add(Manifest.Permission.Camera);
        }

        if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.WriteExternalStorage) != Permission.Granted)
        {
            list.Add(Manifest.Permission.WriteExternalStorage);
        }

        if (list.Any())
        {
            RequestPermissions(list.ToArray(), 0);
        }
        else
        {
            // Enabled only when every permission is already held; this pairs with DisableView in
            // OnPause.
            _meterReadingView.EnableView();
        }
    }
        
    protected override void OnPause()
    {
        // The view is disabled before the base call, so scanning stops as the activity leaves the
        // foreground.
        _meterReadingView.DisableView();

        base.OnPause();
    }
        
    public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
    {
        // Only an explicit Denied counts as refusal, and an empty grantResults array counts as all
        // granted because All on an empty sequence returns true.
        var grantedAll = grantResults.All(r => r != Permission.Denied);

        if (grantedAll)
        {
            _meterReadingView.EnableView();
        }
        else
        {
            this.Finish();
        }

        base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
    }
        
    public void OnCameraViewCameraError(Pixolus.MeterReading.MeterReadingView meterReadingView)
    {
        this.Finish();
    }
        
    public void OnCameraViewCameraReady(Pixolus.MeterReading.MeterReadingView meterReadingView)
    {
        var hasTorch = meterReadingView.HasTorch;

        // The torch button is hidden on devices whose camera reports no torch.
        _torchButton.Visibility = hasTorch ? ViewStates.Visible : ViewStates.Gone;
    }

    public void OnCameraViewLayoutChanged(Pixolus.MeterReading.MeterReadingView meterReadingView, bool changed, int left, int top, int right, int bottom)
    {
    }

    public void OnScanReadings(Pixolus.MeterReading.MeterReadingView meterReadingView, System.Collections.Generic.IList<MeterReadingResult> results, Bitmap image, Metadata metadata)
    {
        var intent = new Intent();

        var path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        // The file name is fixed, so each scan overwrites the previous image at the same path.
        var fileName = "Image";

        Result resultCode;

        // Only the first result's raw reading string is returned.
        var result = results[0].RawReadingString();
        var filePath = System.IO.Path.Combine(path, fileName);

        try
        {
            var stream = new FileStream(filePath, FileMode.Create);
            // PNG is lossless, so the quality argument of 100 does not change the output.
            image.Compress(Bitmap.CompressFormat.Png, 100, stream);
            stream.Close();

            resultCode = Result.Ok;
        }
        catch (Exception)
        {
            // If the write fails, the result code becomes Canceled, but the value, id and path are
            // still put into the intent below.
            resultCode = Result.Canceled;
        }

        intent.PutExtra(MeterValueParam, result);
        intent.PutExtra(MeterIdParam, _meterId);
        intent.PutExtra(FilePathParam, filePath);

        SetResult(resultCode, intent);

        // The activity closes after the first scan it receives.
        this.Finish();
    }

    public void OnFirstDetection(Pixolus.MeterReading.MeterReadingView meterReadingView)
    { 
    }

    private void LoadTorchView()
    {
        // A null view counts as torch off.
        _torchButton.SetImageResource(_meterReadingView?.IsTorchOn ?? false ? Resource.Drawable.ic_flashlight_on_24px : Resource.Drawable.ic_flashlight_off_24px);
    }

    public void OnClick(Android.Views.View v)
    {
        if (v == _cancelButton)
        {
            // Cancel behaves like the back key.
            this.OnBackPressed();
        }

        if (v == _torchButton)
        {
            // Toggles the torch, then refreshes the icon from the state the view reports.
            _meterReadingView?.SetTorchOn(!_meterReadingView.IsTorchOn);
            LoadTorchView();
        }
    }
}
