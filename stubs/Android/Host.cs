// Stand-in for the Android device: the UI thread, the app's resources and what a host program reads and answers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;

namespace Android.App
{
    /// <summary>
    /// What the device shows and keeps, for a host program that drives the app: the activity stack, open dialogs,
    /// the open popup menu, toasts and intents sent to other apps. Everything runs on one UI thread.
    /// </summary>
    public static class Host
    {
        public static readonly List<Activity> Activities = new List<Activity>();
        public static readonly List<Dialog> Dialogs = new List<Dialog>();
        public static readonly List<string> Toasts = new List<string>();
        public static readonly List<Content.Intent> OutsideIntents = new List<Content.Intent>();
        public static Widget.PopupMenu Popup { get; internal set; }
        public static Application Application { get; internal set; }
        public static Assembly AppAssembly { get; set; }

        /// <summary>Receives one line for every toast, started activity and outside intent.</summary>
        public static Action<string> Print = Console.WriteLine;

        public static Activity TopActivity => Activities.LastOrDefault(a => !a.IsFinishing) ?? Activities.LastOrDefault();
        /// <summary>The open dialog on top, if it belongs to the top activity (a started activity covers its caller's dialogs).</summary>
        public static Dialog TopDialog => Dialogs.LastOrDefault(d => ActivityOf(d.Context) == TopActivity);

        public static Activity ActivityOf(Content.Context context)
        {
            while (context is Content.ContextWrapper wrapper && context is not Activity && wrapper.BaseContext != null) context = wrapper.BaseContext;
            return context as Activity;
        }

        public static string DataFolder => Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        public static string AppFolder => AppContext.BaseDirectory;

        /// <summary>Location reported by the location services: "lat,lon" from the setting ANDROID_LOCATION, else none.</summary>
        public static string LocationSetting = Environment.GetEnvironmentVariable("ANDROID_LOCATION");

        internal static void Report(string kind, string text) => Print?.Invoke($"[{kind}] {text}");

        /// <summary>The fragments of an activity (and their children), outermost first.</summary>
        public static IEnumerable<AndroidX.Fragment.App.Fragment> Fragments(Activity activity) =>
            (activity as AndroidX.Fragment.App.FragmentActivity)?.SupportFragmentManager.All() ?? Enumerable.Empty<AndroidX.Fragment.App.Fragment>();

        #region UI thread
        private static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        private static Thread _uiThread;
        private static int _busy;
        private static readonly object StartLock = new object();
        public static Exception LastError { get; private set; }

        public static bool IsUiThread => Thread.CurrentThread == _uiThread;

        private static void EnsureLoop()
        {
            lock (StartLock)
            {
                if (_uiThread != null) return;
                _uiThread = new Thread(Loop) { IsBackground = true, Name = "main" };
                _uiThread.Start();
            }
        }

        private static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext());
            foreach (var action in Queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e)
                {
                    LastError = e;
                    Print?.Invoke($"[crash] {e}");
                }
                finally { Interlocked.Decrement(ref _busy); }
            }
        }

        public static void Post(Action action)
        {
            EnsureLoop();
            Interlocked.Increment(ref _busy);
            Queue.Add(action);
        }

        /// <summary>Runs the action on the UI thread and waits for it.</summary>
        public static void Invoke(Action action)
        {
            if (IsUiThread) { action(); return; }
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Post(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
            done.Wait();
            if (error != null) throw new TargetInvocationException(error.Message, error);
        }

        /// <summary>Waits until the UI thread has had nothing to do for a short while (the app's tasks end on it).</summary>
        public static bool WaitIdle(int timeoutMs = 30000, int quietMs = 300)
        {
            var start = Environment.TickCount64;
            var quietSince = -1L;
            while (Environment.TickCount64 - start < timeoutMs)
            {
                var now = Environment.TickCount64;
                if (Volatile.Read(ref _busy) == 0 && UiSynchronizationContext.Pending == 0)
                {
                    if (quietSince < 0) quietSince = now;
                    if (now - quietSince >= quietMs) return true;
                }
                else quietSince = -1;
                Thread.Sleep(20);
            }
            return false;
        }

        private sealed class UiSynchronizationContext : SynchronizationContext
        {
            internal static int Pending;
            public override void Post(SendOrPostCallback d, object state) => Host.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
            public override void OperationStarted() => Interlocked.Increment(ref Pending);
            public override void OperationCompleted() => Interlocked.Decrement(ref Pending);
            public override SynchronizationContext CreateCopy() => this;
        }
        #endregion

        #region starting the app
        /// <summary>Creates the app's [Application] class, calls OnCreate and starts the MainLauncher activity.</summary>
        public static void Start(Assembly appAssembly)
        {
            AppAssembly = appAssembly;
            // The app keeps its files in the personal folder, which on the device always exists; here it lies under $HOME.
            Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
            Invoke(() =>
            {
                var appType = appAssembly.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null)
                              ?? typeof(Application);
                var app = (Application)CreateObject(appType);
                Application = app;
                app.OnCreate();
                var main = appAssembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                app.StartActivity(new Content.Intent(app, main));
            });
        }

        internal static object CreateObject(Type type)
        {
            var plain = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (plain != null) return plain.Invoke(null);
            var jni = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), typeof(Runtime.JniHandleOwnership) }, null);
            if (jni != null) return jni.Invoke(new object[] { IntPtr.Zero, Runtime.JniHandleOwnership.DoNotTransfer });
            throw new MissingMethodException($"{type.FullName} has no constructor the device can call");
        }
        #endregion

        #region app resources
        private static readonly Dictionary<string, Dictionary<int, string>> Names = new Dictionary<string, Dictionary<int, string>>();

        internal static Type ResourceClass
        {
            get
            {
                var assemblies = new[] { AppAssembly, Assembly.GetEntryAssembly() }
                    .Concat(Activities.Select(a => a.GetType().Assembly))
                    .Concat(AppDomain.CurrentDomain.GetAssemblies())
                    .Where(a => a != null && !a.IsDynamic);
                // the app's <RootNamespace>.Resource: the class named Resource that has a nested Layout class
                return assemblies.Select(a => SafeTypes(a).FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null))
                    .FirstOrDefault(t => t != null);
            }
        }

        private static IEnumerable<Type> SafeTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        private static Dictionary<int, string> Table(string kind)
        {
            lock (Names)
            {
                if (Names.TryGetValue(kind, out var table)) return table;
                table = new Dictionary<int, string>();
                var nested = ResourceClass?.GetNestedType(kind);
                if (nested != null)
                    foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                        table.TryAdd((int)field.GetValue(null), field.Name);
                Names[kind] = table;
                return table;
            }
        }

        /// <summary>Name of a resource id of a kind of the app's Resource class (Layout, Id, String, Menu, Color, Dimension, Drawable …).</summary>
        public static string ResourceName(string kind, int id) => Table(kind).TryGetValue(id, out var name) ? name : null;

        public static int ResourceId(string kind, string name) => Table(kind).FirstOrDefault(p => p.Value == name).Key;

        internal static string ResourceFile(string folder, string name) => Path.Combine(AppFolder, "Resources", folder, name + ".xml");

        internal static XElement LoadResource(string folder, string kind, int id)
        {
            var name = ResourceName(kind, id) ?? throw new Content.Res.Resources.NotFoundException($"Resource ID #0x{id:x}");
            var file = ResourceFile(folder, name);
            if (!File.Exists(file)) throw new Content.Res.Resources.NotFoundException($"{folder}/{name}.xml");
            return XDocument.Load(file).Root;
        }

        private static Dictionary<string, string> _values;

        /// <summary>A value of Resources/values/*.xml, by kind (string, color, dimen, integer, bool) and name.</summary>
        internal static string Value(string kind, string name)
        {
            if (_values == null)
            {
                var values = new Dictionary<string, string>();
                var folder = Path.Combine(AppFolder, "Resources", "values");
                if (Directory.Exists(folder))
                    foreach (var file in Directory.GetFiles(folder, "*.xml"))
                        foreach (var e in XDocument.Load(file).Root.Elements())
                        {
                            var k = e.Name.LocalName == "item" ? (string)e.Attribute("type") : e.Name.LocalName;
                            values[k + "/" + (string)e.Attribute("name")] = e.Value;
                        }
                _values = values;
            }
            return _values.TryGetValue(kind + "/" + name, out var v) ? Resolve(v) : null;
        }

        /// <summary>Turns a reference such as @string/x into its value.</summary>
        internal static string Resolve(string value)
        {
            if (value == null || !value.StartsWith("@") || !value.Contains('/')) return value?.Replace("\\'", "'").Replace("\\n", "\n");
            var kind = value.Substring(1, value.IndexOf('/') - 1).Replace("+", "");
            if (kind.Contains(':')) return null;
            return Value(kind, value.Substring(value.IndexOf('/') + 1));
        }
        #endregion
    }
}
