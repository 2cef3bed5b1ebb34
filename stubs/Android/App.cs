// Stand-in for Android.App: the application, activities with their lifecycle and back stack, dialogs kept for the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public bool AllowBackup { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool ExcludeFromRecents { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Content.PM.LaunchMode LaunchMode { get; set; }
    }

    public enum Result { Canceled = 0, Ok = -1 }

    public abstract class ActionBar : Java.Lang.Object
    {
        public class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    [Flags]
    public enum PopBackStackFlags { None = 0, Inclusive = 1 }

    public class Application : ContextWrapper
    {
        public Application() { Host.Application = this; }
        public Application(IntPtr handle, Runtime.JniHandleOwnership transfer) : base(handle, transfer) { Host.Application = this; }

        public static Context Context => Host.Application;

        public virtual void OnCreate() { }
    }

    public class Activity : ContextWrapper
    {
        public Activity() { }
        public Activity(IntPtr handle, Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        internal Activity Caller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal bool Created, Started, Resumed;
        private Menu _optionsMenu;

        public Intent Intent { get; set; }
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed { get; internal set; }
        public Window Window { get; } = new Window();
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        public string Title { get; set; }

        /// <summary>The options menu as last built by OnCreateOptionsMenu/OnPrepareOptionsMenu.</summary>
        public IMenu OptionsMenu
        {
            get
            {
                if (_optionsMenu == null)
                {
                    _optionsMenu = new Menu(this);
                    if (!OnCreateOptionsMenu(_optionsMenu)) return _optionsMenu = new Menu(this);
                    OnPrepareOptionsMenu(_optionsMenu);
                }
                return _optionsMenu;
            }
        }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnActivityResult(int requestCode, [Runtime.GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Runtime.GeneratedEnum] Content.PM.Permission[] grantResults) { }
        public virtual void OnConfigurationChanged(Content.Res.Configuration newConfig) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnBackPressed() => Finish();

        internal void Create(Bundle state) { OnCreate(state); Created = true; }
        internal void Start() { OnStart(); Started = true; }
        internal void Restart() => OnRestart();
        internal void Resume() { OnResume(); Resumed = true; }
        internal void Pause() { if (!Resumed) return; Resumed = false; OnPause(); }
        internal void Stop() { if (!Started) return; Started = false; OnStop(); }
        internal void Destroy() { IsDestroyed = true; OnDestroy(); _decor?.Attach(false); }
        internal void ActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public void InvalidateOptionsMenu() => _optionsMenu = null;

        /// <summary>Ends this instance and starts a new one of the same activity with the same intent, in its place.</summary>
        public void Recreate() => Host.Post(() => ActivityStack.Recreate(this));
        public View CurrentFocus => ContentView?.Descendants().FirstOrDefault(v => v.HasFocus);
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }

        /// <summary>Ends this activity and every other one of the app's task.</summary>
        public void FinishAndRemoveTask() { foreach (var a in Host.Activities.ToList()) a.Finish(); }

        /// <summary>What the host's "menu" command does: the item's own handler, else OnOptionsItemSelected.</summary>
        public bool SelectOptionsItem(IMenuItem item) => ((MenuItem)item).Invoke() || OnOptionsItemSelected(item);

        #region content
        private Widget.FrameLayout _decor;

        /// <summary>The window's root (android.R.id.content); it holds the content view and is attached while the activity lives.</summary>
        internal View ContentView => _decor ??= NewDecor();

        private Widget.FrameLayout NewDecor()
        {
            var decor = new Widget.FrameLayout(this) { Id = Android.Resource.Id.Content };
            decor.Attach(true);
            return decor;
        }

        public virtual void SetContentView(int layoutResID) => SetContentView(LayoutInflater.Inflate(layoutResID, null));

        public virtual void SetContentView(View view)
        {
            var decor = (Widget.FrameLayout)ContentView;
            decor.RemoveAllViews();
            decor.AddView(view);
            InvalidateOptionsMenu();
        }

        public T FindViewById<T>(int id) where T : View => ContentView?.FindViewById<T>(id);
        public View FindViewById(int id) => ContentView?.FindViewById(id);
        #endregion

        public override void StartActivity(Intent intent) => ActivityStack.Start(intent, this, -1);
        public void StartActivityForResult(Intent intent, int requestCode) => ActivityStack.Start(intent, this, requestCode);

        public void SetResult(Result resultCode) => SetResult(resultCode, null);
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Host.Post(() => ActivityStack.Remove(this));
        }

        public void RunOnUiThread(Action action)
        {
            if (Host.IsUiThread) action();
            else Host.Post(action);
        }

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            // The device grants every permission the app asks for.
            Host.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Content.PM.Permission.Granted).ToArray()));
        }

        public override string ToString() => GetType().Name;
    }

    /// <summary>Starts and ends activities in order on the UI thread, calling their lifecycle as the device does.</summary>
    internal static class ActivityStack
    {
        internal static void Start(Intent intent, Activity caller, int requestCode)
        {
            // Android resolves an intent without a component against installed apps and throws
            // ActivityNotFoundException when nothing matches; this stub never throws, but records
            // the intent in Host.OutsideIntents and reports it.
            if (intent.Component == null)
            {
                Host.OutsideIntents.Add(intent);
                Host.Report("intent", intent.ToString());
                // The gallery hands back the picture picked in it: a blank one, as the camera's.
                var pick = intent.Extras.Get(Intent.ExtraIntent) as Intent ?? intent;
                if (requestCode >= 0 && pick.Action == Intent.ActionPick && pick.Type == "image/*")
                    Host.Post(() => caller.ActivityResult(requestCode, Result.Ok, new Intent { Data = GalleryPicture() }));
                return;
            }
            Host.Post(() => Launch(intent, caller, requestCode));
        }

        private static void Launch(Intent intent, Activity caller, int requestCode)
        {
            var activity = (Activity)Host.CreateObject(intent.Component);
            activity.Intent = intent;
            activity.Caller = caller;
            activity.RequestCode = requestCode;
            if ((intent.Flags & ActivityFlags.ClearTask) != 0)
                foreach (var old in Host.Activities.ToList()) old.Finish();
            // ClearTop: the activity's running instance and all above it end; the new one takes their place.
            var top = Host.Activities.FindLastIndex(a => a.GetType() == intent.Component && !a.IsFinishing);
            // This stub always creates a new instance here, whereas Android hands the intent to
            // the running instance's OnNewIntent when the SingleTop flag or a singleTop launch
            // mode is set; the attribute's LaunchMode is not consulted here.
            if ((intent.Flags & ActivityFlags.ClearTop) != 0 && top >= 0)
                foreach (var old in Host.Activities.Skip(top).ToList()) old.Finish();
            var previous = Host.TopActivity;
            previous?.Pause();
            Host.Activities.Add(activity);
            Host.Report("activity", activity.GetType().Name);
            activity.Create(null);
            if (activity.IsFinishing) return;
            activity.Start();
            activity.Resume();
            if (previous != null && !previous.IsFinishing)
            {
                previous.Stop();
                if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) previous.Finish();
            }
        }

        private static Net.Uri GalleryPicture()
        {
            var folder = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Host.DataFolder, "DCIM")).FullName;
            var file = System.IO.Path.Combine(folder, $"IMG_{Guid.NewGuid():N}.png");
            System.IO.File.WriteAllBytes(file, Graphics.BlankImage.Png(Hardware.Camera.Parameters.PictureWidth, Hardware.Camera.Parameters.PictureHeight));
            return Net.Uri.Parse("file://" + file);
        }

        internal static void Recreate(Activity old)
        {
            var index = Host.Activities.IndexOf(old);
            if (index < 0) return;
            old.Pause();
            old.Stop();
            old.Destroy();
            var fresh = (Activity)Host.CreateObject(old.GetType());
            fresh.Intent = old.Intent;
            fresh.Caller = old.Caller;
            fresh.RequestCode = old.RequestCode;
            Host.Activities[index] = fresh;
            // Unlike Android, whose Recreate saves state through OnSaveInstanceState and hands
            // that bundle to the new instance's OnCreate, this stub never calls
            // OnSaveInstanceState and passes null.
            fresh.Create(null);
            fresh.Start();
            if (fresh == Host.TopActivity) fresh.Resume();
        }

        internal static void Remove(Activity activity)
        {
            if (!Host.Activities.Contains(activity)) return;
            var wasTop = Host.Activities.Last() == activity;
            activity.Pause();
            foreach (var dialog in Host.Dialogs.Where(d => d.Context == activity).ToList()) Host.Dialogs.Remove(dialog);
            Host.Activities.Remove(activity);
            // Unlike Android, where the activity beneath resumes before the finishing one stops
            // and is destroyed, this stub stops and destroys it first; the caller's
            // OnActivityResult also runs before its OnRestart and OnStart, where Android calls it
            // just before OnResume.
            activity.Stop();
            activity.Destroy();
            var next = Host.TopActivity;
            if (activity.RequestCode >= 0 && activity.Caller != null && !activity.Caller.IsDestroyed)
                activity.Caller.ActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
            if (wasTop && next != null && !next.IsFinishing && !next.Resumed)
            {
                if (!next.Started)
                {
                    next.Restart();
                    next.Start();
                }
                next.Resume();
            }
        }
    }

    #region dialogs
    /// <summary>A dialog window; an open one is in Host.Dialogs, where the host reads and answers it.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context) => Context = context;
        public Dialog(Context context, int themeResId) => Context = context;

        public Context Context { get; }
        public Window Window { get; } = new Window();
        public View ContentView { get; private set; }
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        internal IDialogInterfaceOnCancelListener CancelListener;
        internal IDialogInterfaceOnDismissListener DismissListener;
        internal IDialogInterfaceOnShowListener ShowListener;
        internal AndroidX.Fragment.App.DialogFragment Owner;

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;

        public void SetContentView(View view) => ContentView = view;
        /// <summary>What the dialog shows: its content view, else the alert's own view.</summary>
        internal View Shown => ContentView ?? (this as AlertDialogBase)?.View;
        public void SetContentView(int layoutResID) => ContentView = new LayoutInflater(Context).Inflate(layoutResID, null);
        public void SetCancelable(bool flag) => Cancelable = flag;
        public void SetOnShowListener(IDialogInterfaceOnShowListener listener) => ShowListener = listener;
        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => DismissListener = listener;
        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => CancelListener = listener;

        public T FindViewById<T>(int id) where T : View => Shown?.FindViewById<T>(id);

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        private bool _created;

        public virtual void Show()
        {
            if (IsShowing) return;
            if (!_created) { _created = true; OnCreate(null); }
            IsShowing = true;
            Host.Dialogs.Add(this);
            Shown?.Attach(true);
            ShowListener?.OnShow(this);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            Host.Dialogs.Remove(this);
            Shown?.Attach(false);
            DismissListener?.OnDismiss(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
            Owner?.OnDismiss(this);
        }

        /// <summary>
        /// In this stub Hide fully dismisses, which fires the dismiss listeners and removes the
        /// dialog from Host.Dialogs; Android's Hide only hides the window, so no dismiss listener
        /// runs and a later Show brings back the same dialog.
        /// </summary>
        public void Hide() => Dismiss();

        /// <summary>What Back or a touch outside does to a cancelable dialog.</summary>
        public virtual void Cancel()
        {
            CancelListener?.OnCancel(this);
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Owner?.OnCancel(this);
            Dismiss();
        }
    }

    /// <summary>An alert as the host sees it: title, message, items, a custom view and up to three buttons.</summary>
    public abstract class AlertDialogBase : Dialog
    {
        protected AlertDialogBase(Context context) : base(context) { }

        public const int ButtonPositive = -1, ButtonNegative = -2, ButtonNeutral = -3;
        public string Title { get; internal set; }
        public string Message { get; internal set; }
        public View View { get; internal set; }
        public IList<string> Items { get; internal set; }
        internal readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> ButtonsByWhich = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        internal EventHandler<DialogClickEventArgs> ItemsHandler;
        private readonly Dictionary<int, Widget.Button> _buttons = new Dictionary<int, Widget.Button>();

        public IReadOnlyDictionary<int, string> Buttons => ButtonsByWhich.ToDictionary(p => p.Key, p => p.Value.Text);

        public Widget.Button GetButton(int whichButton)
        {
            if (!ButtonsByWhich.TryGetValue(whichButton, out var b)) return null;
            if (!_buttons.TryGetValue(whichButton, out var button))
                _buttons[whichButton] = button = new Widget.Button(Context) { Text = b.Text };
            return button;
        }

        public void SetTitle(string title) => Title = title;
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => ButtonsByWhich[whichButton] = (text, handler);
        public void SetMessage(string message) => Message = message;
        public void SetView(View view) => View = view;

        /// <summary>Answers the dialog: a button (ButtonPositive/Negative/Neutral) or item N (0-based).</summary>
        public void Click(int which)
        {
            if (which < 0)
            {
                // A listener the app set on the button itself replaces the dialog's own handling (and dismissal).
                if (_buttons.TryGetValue(which, out var button) && button.HasClickListener) { button.PerformClick(); return; }
                if (!ButtonsByWhich.TryGetValue(which, out var b)) throw new InvalidOperationException("The dialog has no such button");
                b.Handler?.Invoke(this, new DialogClickEventArgs(which));
                Dismiss();
                return;
            }
            ItemsHandler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }
    }

    /// <summary>The builder both alert dialogs (Android.App and AndroidX.AppCompat.App) share.</summary>
    public abstract class AlertDialogBuilder<TDialog, TBuilder> : Java.Lang.Object
        where TDialog : AlertDialogBase where TBuilder : AlertDialogBuilder<TDialog, TBuilder>
    {
        protected AlertDialogBuilder(Context context) => Context = context;
        public Context Context { get; }
        private readonly List<Action<TDialog>> _steps = new List<Action<TDialog>>();
        private TBuilder Step(Action<TDialog> step) { _steps.Add(step); return (TBuilder)this; }
        private bool _cancelable = true;
        private IDialogInterfaceOnDismissListener _dismissListener;

        protected abstract TDialog NewDialog();

        public TBuilder SetTitle(string title) => Step(d => d.Title = title);
        /// <summary>
        /// This stub looks the string up when Create runs, whereas Android reads it as soon as
        /// SetTitle is called.
        /// </summary>
        public TBuilder SetTitle(int titleId) => Step(d => d.Title = Context.GetString(titleId));
        public TBuilder SetMessage(string message) => Step(d => d.Message = message);
        public TBuilder SetView(View view) => Step(d => d.View = view);
        public TBuilder SetView(int layoutResId) => Step(d => d.View = new LayoutInflater(Context).Inflate(layoutResId, null));
        public TBuilder SetCancelable(bool cancelable) { _cancelable = cancelable; return (TBuilder)this; }
        /// <summary>
        /// The icon id is ignored in this stub; Android shows the icon beside the title.
        /// </summary>
        public TBuilder SetIcon(int iconId) => (TBuilder)this;
        public TBuilder SetOnDismissListener(IDialogInterfaceOnDismissListener listener) { _dismissListener = listener; return (TBuilder)this; }
        public TBuilder SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => Step(d => d.SetOnCancelListener(listener));
        /// <summary>
        /// Here Items is a snapshot of the adapter's items as strings, taken when Create runs;
        /// Android keeps the adapter itself and shows its views live.
        /// </summary>
        public TBuilder SetAdapter(Widget.IAdapter adapter, EventHandler<DialogClickEventArgs> handler) =>
            Step(d => { d.Items = Enumerable.Range(0, adapter.Count).Select(i => adapter.GetItem(i)?.ToString()).ToList(); d.ItemsHandler = handler; });

        private TBuilder Button(int which, string text, EventHandler<DialogClickEventArgs> handler) => Step(d => d.ButtonsByWhich[which] = (text, handler));
        public TBuilder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(AlertDialogBase.ButtonPositive, text, handler);
        public TBuilder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(AlertDialogBase.ButtonNegative, text, handler);
        public TBuilder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(AlertDialogBase.ButtonNeutral, text, handler);
        public TBuilder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) => SetPositiveButton(text, Forward(listener));
        public TBuilder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) => SetNegativeButton(text, Forward(listener));
        public TBuilder SetNeutralButton(string text, IDialogInterfaceOnClickListener listener) => SetNeutralButton(text, Forward(listener));

        private static EventHandler<DialogClickEventArgs> Forward(IDialogInterfaceOnClickListener listener) =>
            listener == null ? null : (s, e) => listener.OnClick((IDialogInterface)s, e.Which);

        public TBuilder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) => Step(d => { d.Items = items; d.ItemsHandler = handler; });

        public virtual TDialog Create()
        {
            var dialog = NewDialog();
            foreach (var step in _steps) step(dialog);
            dialog.SetCancelable(_cancelable);
            if (_dismissListener != null) dialog.SetOnDismissListener(_dismissListener);
            return dialog;
        }

        public virtual TDialog Show()
        {
            var dialog = Create();
            dialog.Show();
            return dialog;
        }
    }

    public class AlertDialog : AlertDialogBase
    {
        protected AlertDialog(Context context) : base(context) { }

        public class Builder : AlertDialogBuilder<AlertDialog, Builder>
        {
            public Builder(Context context) : base(context) { }
            public Builder(Context context, int themeResId) : base(context) { }
            protected override AlertDialog NewDialog() => new AlertDialog(Context);
        }
    }
    #endregion
}
