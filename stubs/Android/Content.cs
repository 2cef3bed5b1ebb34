// Stand-in for Android.Content, Android.Content.PM and Android.OS: contexts, intents, bundles, preferences, package info, handlers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string ConnectivityService = "connectivity";
        public const string LocationService = "location";

        protected Context() { }
        protected Context(IntPtr handle, Runtime.JniHandleOwnership transfer) { }

        public virtual Resources Resources => Resources.Instance;
        public virtual Resources.Theme Theme => Resources.Instance.AppTheme;
        public virtual Context ApplicationContext => Host.Application;
        public virtual string PackageName => PackageManager.Manifest.Attribute("package")?.Value;
        public virtual PackageManager PackageManager => PackageManager.Instance;
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;

        public string GetString(int resId) => Resources.GetString(resId);
        public Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id);

        public virtual void StartActivity(Intent intent) => ActivityStack.Start(intent, null, -1);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public virtual Java.Lang.Object GetSystemService(string name) => name switch
        {
            InputMethodService => new Views.InputMethods.InputMethodManager(),
            ConnectivityService => new Net.ConnectivityManager(),
            LocationService => new Locations.LocationManager(),
            _ => null
        };

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);

        /// <summary>The device's theme sets no attributes: every one reads as its default.</summary>
        public Res.TypedArray ObtainStyledAttributes(int[] attrs) => new Res.TypedArray();
        /// <summary>
        /// The style resid is ignored in this stub as well, while Android reads the requested
        /// attributes from that style.
        /// </summary>
        public Res.TypedArray ObtainStyledAttributes(int resid, int[] attrs) => new Res.TypedArray();
    }

    public enum FileCreationMode { Private = 0 }

    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    public static class DialogInterface
    {
        public const int ButtonPositive = -1, ButtonNegative = -2, ButtonNeutral = -3;
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }
        public ContextWrapper(Context baseContext) => BaseContext = baseContext;
        public Context BaseContext { get; }
        public ContextWrapper(IntPtr handle, Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        ClearTop = 0x4000000,
        ClearTask = 0x8000,
        GrantReadUriPermission = 1,
        NoHistory = 0x40000000,
        NoAnimation = 0x10000,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent() { }
        public Intent(string action) => Action = action;
        public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) => Component = type;

        /// <summary>The activity class this intent starts inside the app; null for an intent to another app.</summary>
        public Type Component { get; private set; }
        public string Action { get; set; }
        public Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public Bundle Extras { get; } = new Bundle();

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public Intent PutExtra(string name, string value) { Extras.PutString(name, value); return this; }
        public Intent PutExtra(string name, int value) { Extras.PutInt(name, value); return this; }
        public Intent PutExtra(string name, bool value) { Extras.PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, string[] value) { Extras.Put(name, value); return this; }
        public Intent PutExtra(string name, Intent value) { Extras.Put(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { Extras.Put(name, value); return this; }

        public string GetStringExtra(string name) => Extras.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => Extras.GetInt(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => Extras.GetBoolean(name, defaultValue);

        public static Intent CreateChooser(Intent target, string title) =>
            new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);

        public override string ToString()
        {
            if (Component != null) return Component.Name;
            var inner = Extras.Get(ExtraIntent) as Intent;
            var extras = string.Join(" ", Extras.Keys.Where(k => k != ExtraIntent).Select(k => $"{k}={Extras.Describe(k)}"));
            return string.Join(" ", new[] { Action, Data?.ToString(), Type, extras, inner != null ? "{" + inner + "}" : null }.Where(s => !string.IsNullOrEmpty(s)));
        }
    }

    public interface IParcelable { }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();

        /// <summary>Opens the file behind a file or content uri of this device.</summary>
        public Stream OpenInputStream(Net.Uri uri) => File.OpenRead(uri.Path);
    }

    #region dialogs
    public interface IDialogInterface
    {
        void Dismiss();
        void Cancel();
    }

    public interface IDialogInterfaceOnClickListener { void OnClick(IDialogInterface dialog, int which); }
    public interface IDialogInterfaceOnShowListener { void OnShow(IDialogInterface dialog); }
    public interface IDialogInterfaceOnCancelListener { void OnCancel(IDialogInterface dialog); }
    public interface IDialogInterfaceOnDismissListener { void OnDismiss(IDialogInterface dialog); }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) => Which = which;
        public int Which { get; }
    }
    #endregion

    #region shared preferences
    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        bool GetBoolean(string key, bool defValue);
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    /// <summary>Preferences kept as XML under the data folder (shared_prefs/NAME.xml), as on the device.</summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferences> Open_ = new Dictionary<string, SharedPreferences>();
        private readonly string _file;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        internal static SharedPreferences Open(string name)
        {
            lock (Open_)
            {
                if (!Open_.TryGetValue(name, out var prefs))
                    Open_[name] = prefs = new SharedPreferences(Path.Combine(Host.DataFolder, "shared_prefs", name + ".xml"));
                return prefs;
            }
        }

        private SharedPreferences(string file)
        {
            _file = file;
            if (!File.Exists(file)) return;
            foreach (var e in XDocument.Load(file).Root.Elements())
            {
                var key = (string)e.Attribute("name");
                var value = (string)e.Attribute("value");
                _values[key] = e.Name.LocalName switch
                {
                    "int" => int.Parse(value),
                    "long" => long.Parse(value),
                    "boolean" => bool.Parse(value),
                    _ => e.Value
                };
            }
        }

        /// <summary>
        /// A stored value of another type yields the default here, while Android's
        /// SharedPreferences throws a ClassCastException when, for example, GetInt meets a string.
        /// </summary>
        private T Get<T>(string key, T defValue) { lock (_values) return _values.TryGetValue(key, out var v) && v is T t ? t : defValue; }
        public string GetString(string key, string defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public long GetLong(string key, long defValue) => Get(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public bool Contains(string key) { lock (_values) return _values.ContainsKey(key); }
        public ISharedPreferencesEditor Edit() => new Editor(this);

        private void Save()
        {
            XElement root;
            lock (_values)
                root = new XElement("map", _values.Select(p => p.Value switch
                {
                    int i => new XElement("int", new XAttribute("name", p.Key), new XAttribute("value", i)),
                    long l => new XElement("long", new XAttribute("name", p.Key), new XAttribute("value", l)),
                    bool b => new XElement("boolean", new XAttribute("name", p.Key), new XAttribute("value", b)),
                    _ => new XElement("string", new XAttribute("name", p.Key), p.Value)
                }));
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            new XDocument(root).Save(_file);
        }

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences _prefs;
            private readonly Dictionary<string, object> _changes = new Dictionary<string, object>();
            private bool _clear;
            private static readonly object Removed = new object();
            public Editor(SharedPreferences prefs) => _prefs = prefs;

            private ISharedPreferencesEditor Put(string key, object value) { _changes[key] = value; return this; }
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value ?? Removed);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) => Put(key, Removed);
            public ISharedPreferencesEditor Clear() { _clear = true; return this; }

            public bool Commit()
            {
                lock (_prefs._values)
                {
                    if (_clear) _prefs._values.Clear();
                    foreach (var p in _changes)
                        if (p.Value == Removed) _prefs._values.Remove(p.Key);
                        else _prefs._values[p.Key] = p.Value;
                }
                _prefs.Save();
                // This stub always reports true, and a failed write throws from Save, while
                // Android's Commit returns false when it cannot write the file.
                return true;
            }

            /// <summary>
            /// This stub writes the file on the calling thread before returning, while Android's
            /// Apply updates memory at once and writes to disk in the background.
            /// </summary>
            public void Apply() => Commit();
        }
    }
    #endregion
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400, KeyboardHidden = 0x20, Keyboard = 0x10, Locale = 4, ScreenLayout = 0x100, Uimode = 0x200, Navigation = 0x40, SmallestScreenSize = 0x800 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, Sensor = 4, Locked = 14, ReverseLandscape = 8, FullSensor = 10, SensorPortrait = 7, SensorLandscape = 6 }

    public enum Permission { Granted = 0, Denied = -1 }

    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

    public enum PackageInfoFlags { Activities = 1, MetaData = 128 }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
        public long LongVersionCode { get; internal set; }
    }

    /// <summary>Answers from the app's own AndroidManifest.xml in the output folder.</summary>
    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureCameraFlash = "android.hardware.camera.flash";

        /// <summary>The device has no camera hardware features (no flash).</summary>
        public bool HasSystemFeature(string name) => false;

        internal static readonly PackageManager Instance = new PackageManager();
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private static XElement _manifest;

        internal static XElement Manifest
        {
            get
            {
                if (_manifest != null) return _manifest;
                var file = Path.Combine(Host.AppFolder, "Properties", "AndroidManifest.xml");
                if (!File.Exists(file)) file = Path.Combine(Host.AppFolder, "AndroidManifest.xml");
                return _manifest = File.Exists(file) ? XDocument.Load(file).Root : new XElement("manifest");
            }
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // Only the app's own package is known in this stub; Android returns the info for any
            // installed package and throws NameNotFoundException only for one that is not
            // installed.
            if (packageName != (string)Manifest.Attribute("package")) throw new NameNotFoundException(packageName);
            return new PackageInfo
            {
                VersionName = (string)Manifest.Attribute(AndroidNs + "versionName"),
                LongVersionCode = long.TryParse((string)Manifest.Attribute(AndroidNs + "versionCode"), out var code) ? code : 0
            };
        }

        public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        internal IEnumerable<string> Keys => _values.Keys;
        internal object Get(string key) => _values.TryGetValue(key, out var v) ? v : null;
        internal void Put(string key, object value) => _values[key] = value;
        internal string Describe(string key) => Get(key) is string[] a ? string.Join(",", a) : Get(key)?.ToString();

        public bool ContainsKey(string key) => _values.ContainsKey(key);
        public void PutString(string key, string value) => _values[key] = value;
        public void PutInt(string key, int value) => _values[key] = value;
        public void PutBoolean(string key, bool value) => _values[key] = value;
        public void Remove(string key) => _values.Remove(key);

        public string GetString(string key) => Get(key) as string;
        public int GetInt(string key) => GetInt(key, 0);
        public int GetInt(string key, int defaultValue) => Get(key) is int i ? i : defaultValue;
        public bool GetBoolean(string key) => GetBoolean(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Get(key) is bool b ? b : defaultValue;
    }

    public class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
    }

    /// <summary>Posts to the one UI thread of the device.</summary>
    public class Handler : Java.Lang.Object
    {
        /// <summary>
        /// Both constructors ignore their looper in this stub, so every handler posts to the host's
        /// UI thread, while Android's parameterless constructor binds to the calling thread's
        /// looper.
        /// </summary>
        public Handler() { }
        public Handler(Looper looper) { }

        public bool Post(Action action) { Host.Post(action); return true; }

        public bool PostDelayed(Action action, long delayMillis)
        {
            if (delayMillis <= 0) return Post(action);
            System.Threading.Tasks.Task.Delay((int)delayMillis).ContinueWith(_ => Host.Post(action));
            return true;
        }

        private readonly List<Message> _queued = new List<Message>();

        public bool SendMessageDelayed(Message msg, long delayMillis)
        {
            lock (_queued) _queued.Add(msg);
            System.Threading.Tasks.Task.Delay((int)Math.Max(0, delayMillis)).ContinueWith(_ => Host.Post(() =>
            {
                lock (_queued) if (!_queued.Remove(msg)) return;
                msg.Callback?.Invoke();
            }));
            return true;
        }

        public void RemoveMessages(int what) { lock (_queued) _queued.RemoveAll(m => m.What == what); }
    }

    public sealed class Message : Java.Lang.Object
    {
        internal Action Callback;
        public int What { get; set; }
        /// <summary>
        /// The handler argument is not stored in this stub, while Android's Message.Obtain sets
        /// that handler as the message's target.
        /// </summary>
        public static Message Obtain(Handler h, Action callback) => new Message { Callback = callback };
    }

    public static class SystemClock
    {
        /// <summary>
        /// TickCount64 counts time since system start, including sleep, while Android's
        /// UptimeMillis stops counting during deep sleep.
        /// </summary>
        public static long UptimeMillis() => System.Environment.TickCount64;
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
            public static string Release => "10";
        }

        public static string Device => "generic";
        public static string Manufacturer => "unknown";
        public static string Model => "Android host";
    }

    public enum BuildVersionCodes { M = 23, Q = 29 }

    public static class StrictMode
    {
        public static void SetVmPolicy(VmPolicy policy) { }

        public sealed class VmPolicy : Java.Lang.Object
        {
            public sealed class Builder : Java.Lang.Object
            {
                public VmPolicy Build() => new VmPolicy();
            }
        }
    }

    /// <summary>Shared storage lives under the data folder ($HOME/Download …).</summary>
    public static class Environment
    {
        public static string DirectoryDownloads => "Download";
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(Path.Combine(Host.DataFolder, type));
    }
}

namespace Java.IO
{
    using System.IO;

    public class File : Lang.Object
    {
        public File(string path) => AbsolutePath = System.IO.Path.GetFullPath(path);
        public File(string parent, string child) : this(System.IO.Path.Combine(parent, child)) { }
        public bool Exists() => System.IO.File.Exists(AbsolutePath) || Directory.Exists(AbsolutePath);
        /// <summary>
        /// Only files are deleted in this stub, so a directory gives false, while Java's
        /// File.Delete also removes an empty directory.
        /// </summary>
        public bool Delete()
        {
            if (!System.IO.File.Exists(AbsolutePath)) return false;
            System.IO.File.Delete(AbsolutePath);
            return true;
        }

        /// <summary>
        /// Missing parent folders are created in this stub, while Java's CreateNewFile throws an
        /// IOException when the parent directory does not exist.
        /// </summary>
        public bool CreateNewFile()
        {
            if (Exists()) return false;
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(AbsolutePath));
            System.IO.File.Create(AbsolutePath).Dispose();
            return true;
        }
        public string AbsolutePath { get; }
        /// <summary>
        /// This stub returns the absolute path unchanged, while Java's canonical path also resolves
        /// symbolic links.
        /// </summary>
        public string CanonicalPath => AbsolutePath;
        public static char SeparatorChar => System.IO.Path.DirectorySeparatorChar;
        public static string Separator => System.IO.Path.DirectorySeparatorChar.ToString();
    }
}
