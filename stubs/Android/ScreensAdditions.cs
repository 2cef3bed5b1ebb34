// Stand-in for Android.Webkit (WebView) as the app's report preview uses it: a view that keeps the page it was given and shows its text.
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    public class WebView : View
    {
        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>The page last loaded, as the app gave it.</summary>
        internal string Data { get; private set; }
        internal string BaseUrl { get; private set; }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            BaseUrl = baseUrl;
            Data = data;
        }

        /// <summary>What the page shows, as the host prints it: the text of its body, a line a block.</summary>
        public string PageText
        {
            get
            {
                if (Data == null) return null;
                var html = Regex.Replace(Data, @"<(head|script|style|svg)\b.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                html = Regex.Replace(html, @"<(br|/?(p|div|h\d|li|tr|table|section|header|footer))\b[^>]*>", "\n", RegexOptions.IgnoreCase);
                var lines = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", " ")).Split('\n').Select(l => Regex.Replace(l, @"\s+", " ").Trim());
                return string.Join("\n", lines.Where(l => l.Length > 0));
            }
        }
    }
}

namespace Android.Graphics
{
    /// <summary>The surface a camera preview is drawn on; the stand-in device draws nothing.</summary>
    public class SurfaceTexture : Java.Lang.Object
    {
        public SurfaceTexture(int texName) { }
    }
}

namespace Android.Hardware
{
    /// <summary>
    /// Stand-in for the device camera (android.hardware.Camera) as the app's camera page uses it: one back camera whose
    /// preview shows nothing and whose pictures are the blank placeholder picture.
    /// </summary>
    public class Camera : Java.Lang.Object
    {
        private readonly Parameters _parameters = new Parameters();
        private bool _released;

        private Camera() { }

        public static Camera Open() => new Camera();

        public Parameters GetParameters() => _parameters.Copy();
        public void SetParameters(Parameters parameters) => _parameters.FlashMode = parameters.FlashMode;
        public void SetPreviewTexture(Graphics.SurfaceTexture surfaceTexture) { }
        public void StartPreview() { }
        public void StopPreview() { }
        public void Release() => _released = true;

        /// <summary>The picture comes a moment later on the UI thread, as the device delivers it after the shutter.</summary>
        public void TakePicture(IShutterCallback shutter, IPictureCallback raw, IPictureCallback jpeg)
        {
            if (_released) throw new Java.Lang.RuntimeException("Camera is being used after Camera.release() was called");
            global::Android.App.Host.Post(() =>
            {
                shutter?.OnShutter();
                jpeg?.OnPictureTaken(Graphics.BlankImage.Png(Parameters.PictureWidth, Parameters.PictureHeight), this);
            });
        }

        public interface IShutterCallback { void OnShutter(); }
        public interface IPictureCallback { void OnPictureTaken(byte[] data, Camera camera); }

        public class Parameters : Java.Lang.Object
        {
            internal const int PictureWidth = 1600, PictureHeight = 1200;
            public const string FlashModeAuto = "auto";
            public const string FlashModeOff = "off";
            public const string FlashModeOn = "on";

            public string FlashMode { get; set; } = FlashModeAuto;
            public System.Collections.Generic.IList<string> SupportedFlashModes { get; } = new[] { FlashModeAuto, FlashModeOff, FlashModeOn };

            internal Parameters Copy() => new Parameters { FlashMode = FlashMode };
        }
    }
}
