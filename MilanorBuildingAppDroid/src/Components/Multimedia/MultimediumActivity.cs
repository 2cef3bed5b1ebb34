/*
 * Downloads a remote picture or PDF and shows it. OnCreate reads the url, type, file name and
 * title from the intent and builds the toolbar and a hidden ImageView. It asks for write-storage
 * permission when it is missing, and LoadData runs once the permission is present or granted.
 * LoadData checks connectivity, saves the response into the public Downloads directory, then shows
 * a picture through Glide or hands a PDF to an external viewer. Connection failures and
 * unsupported types close the activity with a toast, and the flag set in OnStart and OnStop keeps
 * a display from starting while the screen is in the background.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Xamarin.Essentials;
using AndroidActivity = Android.App.Activity;
using AndroidResult = Android.App.Result;
using AndroidFile = Java.IO.File;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using BumpTech.GlideLib;
using AndroidX.Fragment.App;
using Xamarin.Android.Net;
using ViewStates = Android.Views.ViewStates;
using Uri = Android.Net.Uri;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace Milanor.Building.App.Droid.Components.Multimedia
{
    /// <summary>
    /// Declaring orientation and screen size changes keeps the activity from being recreated on
    /// rotation, so the download is not started again.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MultimediumActivity : AppCompatActivity
    {
        private const string UrlParam = "UrlParam";
        private const string FileNameParam = "FileNameParam";
        private const string TypeParam = "TypeParam";
        private const string TitleParam = "TitleParam";
        /// <summary>
        /// Matched in OnRequestPermissionsResult to recognize the storage request.
        /// </summary>
        private const int RequestWritePermissionRequestCode = 0;

        private string _multimediumUrl;
        private MultimediumType _multimediumType;
        private string _multimediumFileName;
        private string _multimediumTitle;
        private ImageView _image;
        private BackBar _toolbar;
        private ProgressBar _progress;
        /// <summary>
        /// Set in OnStart and cleared in OnStop; the display methods do nothing while it is false.
        /// </summary>
        private bool _isVisible = true;

        /// <summary>
        /// The type travels as its int value and the remaining values as string extras.
        /// </summary>
        public static Intent New(Context context, string multimediumUrl, MultimediumType multimediumType, string multimediumFileName, string multimediumTitle)
        {
            var intent = new Intent(context, typeof(MultimediumActivity));
            intent.PutExtra(UrlParam, multimediumUrl);
            intent.PutExtra(TypeParam, (int)multimediumType);
            intent.PutExtra(FileNameParam, multimediumFileName);
            intent.PutExtra(TitleParam, multimediumTitle);
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _multimediumUrl = Intent.GetStringExtra(UrlParam);
            _multimediumType = (MultimediumType)Intent.GetIntExtra(TypeParam, -1);
            _multimediumFileName = Intent.GetStringExtra(FileNameParam);
            _multimediumTitle = Intent.GetStringExtra(TitleParam);
            SetContentView(Resource.Layout.MultimediumLayout);

            var rootLayout = FindViewById<ViewGroup>(Resource.Id.rootLayout);
            _toolbar = FindViewById<BackBar>(Resource.Id.toolbar);
            // Falls back to the file name when no title is passed.
            _toolbar.Title = string.IsNullOrEmpty(_multimediumTitle) ? _multimediumFileName : _multimediumTitle;
            _progress = FindViewById<ProgressBar>(Resource.Id.progressBar);
            _progress.Visibility = ViewStates.Visible;

            // Kept Gone, with the spinner shown, until a picture is ready.
            _image = new ImageView(this) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent), Visibility = ViewStates.Gone };
            rootLayout.AddView(_image);

            // Without write permission, loading waits for the permission callback instead of
            // running here.
            if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.WriteExternalStorage) != Permission.Granted)
            {
                ActivityCompat.RequestPermissions(this, new string[] { Manifest.Permission.WriteExternalStorage }, RequestWritePermissionRequestCode);
                return;
            }
            LoadData();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Loads only when this request's first result is granted; a denial or an empty result
            // array, which a cancelled request can give, closes the activity.
            if (requestCode == RequestWritePermissionRequestCode && grantResults.Length > 0 && grantResults[0] == Permission.Granted)
            {
                LoadData();
            }
            else
            {
                Finish();
            }
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Neither the request code nor the result code is checked, so every returning activity
            // starts a fresh download and display.
            LoadData();
            base.OnActivityResult(requestCode, resultCode, data);
        }

        protected override void OnStop()
        {
            _isVisible = false;
            base.OnStop();
        }

        protected override void OnStart()
        {
            base.OnStart();
            _isVisible = true;
        }

        /// <summary>
        /// This is async void, so only WebException and HttpRequestException are caught here. Any
        /// other failure is not caught inside this method.
        /// </summary>
        private async void LoadData()
        {
            // Without a network, no download is tried; the toast shows and the activity closes.
            if (!ConnectivityHelper.IsConnectedOrConnecting(this))
            {
                OnNoInternetConnectionAvailable();
                return;
            }

            try
            {
                var file = await DownloadFile(_multimediumUrl);
                // The type chooses the viewer, and the saved file is passed as a file Uri.
                switch (_multimediumType)
                {
                    case MultimediumType.Picture:
                        DisplayPicture(Uri.FromFile(file));
                        break;
                    case MultimediumType.Pdf:
                        DisplayPdf(Uri.FromFile(file));
                        break;
                    default:
                        Toast.MakeText(this, Localization.MultimediumTypeNotSupported, ToastLength.Short).Show();
                        Finish();
                        break;
                }
            }
            catch (WebException)
            {
                OnNoInternetConnectionAvailable();
            }
            catch (HttpRequestException)
            {
                OnNoInternetConnectionAvailable();
            }

            // This runs after a successful display and after a caught exception, so the spinner is
            // hidden on all these paths.
            if (_progress != null)
            {
                _progress.Visibility = ViewStates.Gone;
            }
        }

        private void OnNoInternetConnectionAvailable()
        {
            // Also used for failed downloads and rejected file names, not only for a missing
            // network.
            Toast.MakeText(this, Localization.ConnectionRequired, ToastLength.Short).Show();
            Finish();
        }

        /// <summary>
        /// Downloads the whole response into public Downloads and returns the file. A non-success
        /// status throws HttpRequestException, which LoadData catches.
        /// </summary>
        private async Task<AndroidFile> DownloadFile(string url)
        {
            AndroidFile file;
            using (var client = new HttpClient(new AndroidClientHandler()))
            using (var response = await client.GetAsync(url))
            {
                response.EnsureSuccessStatusCode();
                // ContentDisposition is null when the server sends no such header. The response
                // file name is then null.
                var responseFileName = response.Content.Headers.ContentDisposition?.FileName;
                // A file name passed in the intent wins over the server's Content-Disposition
                // name.
                var filename = string.IsNullOrEmpty(_multimediumFileName) ? responseFileName : _multimediumFileName;
                var stream = await response.Content.ReadAsStreamAsync();
                var downloadsDirectory = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads);
                file = new AndroidFile(downloadsDirectory.AbsolutePath, filename);
                // Canonical paths resolve . and .. segments, so a name such as ../other.pdf
                // resolves outside Downloads and fails the prefix test; the trailing separator
                // stops a sibling folder whose name merely starts with the same text from passing.
                var directoryPath = downloadsDirectory.CanonicalPath.TrimEnd(AndroidFile.SeparatorChar) + AndroidFile.Separator;
                if (!file.CanonicalPath.StartsWith(directoryPath, StringComparison.Ordinal))
                {
                    // Thrown as WebException so that LoadData sends it down the no-connection
                    // path.
                    throw new WebException("Invalid file name: " + filename);
                }
                // An earlier download with the same name is replaced.
                if (file.Exists())
                {
                    file.Delete();
                }
                file.CreateNewFile();
                using (var outStream = new FileStream(file.AbsolutePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    // The response body is copied synchronously into the new file.
                    stream.CopyTo(outStream);
                    outStream.Flush();
                    outStream.Close();
                }
            }
            return file;
        }

        private void DisplayPicture(Uri uri)
        {
            if (_isVisible)
            {
                _image.Visibility = ViewStates.Visible;
                // Glide loads the local file asynchronously into the view made visible here.
                Glide.With(this).Load(uri).Into(_image);
            }
        }

        private void DisplayPdf(Uri uri)
        {
            if (_isVisible)
            {
                try
                {
                    var intent = new Intent(Intent.ActionView);
                    intent.SetDataAndType(uri, "application/pdf");
                    // NoHistory keeps the viewer out of the back stack once left, and this
                    // activity finishes right after starting it, so back does not return here.
                    intent.SetFlags(ActivityFlags.NoHistory);
                    StartActivity(intent);
                    Finish();
                }
                catch (ActivityNotFoundException)
                {
                    // With no app for application/pdf, a dialog offers to open the store listing
                    // of a PDF viewer.
                    var builder = new AlertDialog.Builder(this);
                    builder.SetTitle(Localization.MissingPdfViewerTitle);
                    builder.SetMessage(Localization.MissingPdfViewerMessage);
                    builder.SetPositiveButton(Localization.OK, (sender, args) => TryToDownloadMissingPdfViewerApp());
                    builder.SetNegativeButton(Localization.Cancel, (sender, args) => { });
                    builder.Show();
                }
            }
        }

        private void TryToDownloadMissingPdfViewerApp()
        {
            var id = "com.google.android.apps.pdfviewer";
            // The market scheme opens the app store page for the given package id.
            var intent = new Intent(Intent.ActionView, Uri.Parse("market://details?id=" + id));
            // The result code is not checked; any return lands in OnActivityResult, which retries.
            // If no store app is installed, nothing opens.
            try
            {
                StartActivityForResult(intent, 10);
            }
            catch (ActivityNotFoundException)
            {
            }
        }
    }
}
