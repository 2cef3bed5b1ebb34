// Stand-in for AndroidX.Fragment.App and AndroidX.AppCompat.App: fragments with their lifecycle, transactions and back stack, AppCompat activities.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public class Fragment : Java.Lang.Object
    {
        public Fragment() { }
        protected Fragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

        internal FragmentManager Manager;
        internal FragmentManager Children;
        internal int ContainerId;
        internal bool Started, Resumed_;

        public Bundle Arguments { get; set; }
        public string Tag { get; internal set; }
        public FragmentActivity Activity => Manager?.Activity;
        public Context Context => Manager?.Activity;
        public View View { get; private set; }
        public bool IsAdded => Manager != null && !IsRemoving;
        public bool IsRemoving { get; internal set; }
        public bool IsDetached => false;
        public bool IsVisible => IsAdded && View != null && View.IsShown;
        public bool RetainInstance { get; set; }
        public Android.Content.Res.Resources Resources => Android.Content.Res.Resources.Instance;
        public LayoutInflater LayoutInflater => new LayoutInflater(Context);
        public FragmentManager FragmentManager => Manager;
        public FragmentManager ParentFragmentManager => Manager;
        public FragmentManager ChildFragmentManager => Children ??= new FragmentManager(Activity, this);
        public int Id => ContainerId;

        public string GetString(int resId) => Resources.GetString(resId);
        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
        public void StartActivityForResult(Intent intent, int requestCode) => Activity.StartActivityForResult(intent, requestCode);
        /// <summary>
        /// Grants every permission without showing a prompt, whereas Android asks the user and can
        /// deny.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            Host.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Android.Content.PM.Permission.Granted).ToArray()));

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual Android.Views.Animations.Animation OnCreateAnimation(int transit, bool enter, int nextAnim) => null;
        public virtual Android.Animation.Animator OnCreateAnimator(int transit, bool enter, int nextAnim) => null;

        /// <summary>Runs the fragment up to resumed, adding its view to the container (none for a dialog).</summary>
        internal void MoveUp(ViewGroup container)
        {
            OnAttach(Context);
            OnCreate(null);
            var view = CreateView(container);
            View = view;
            if (view != null)
            {
                container?.AddView(view);
                OnViewCreated(view, null);
            }
            OnActivityCreated(null);
            if (Manager.IsStarted) Start();
        }

        internal virtual View CreateView(ViewGroup container) => OnCreateView(LayoutInflater, container, null);

        /// <summary>
        /// Runs OnStart and OnResume back to back, unlike AndroidX, where resuming is a separate
        /// step that can follow much later.
        /// </summary>
        internal void Start()
        {
            if (Started) return;
            Started = true;
            OnStart();
            Children?.StartAll();
            Resumed_ = true;
            OnResume();
        }

        /// <summary>
        /// Likewise runs OnPause and OnStop together.
        /// </summary>
        internal void Stop()
        {
            if (!Started) return;
            Children?.StopAll();
            Resumed_ = false;
            OnPause();
            Started = false;
            OnStop();
        }

        internal void MoveDown()
        {
            Stop();
            Children?.RemoveAll();
            // OnDestroyView comes whether or not the fragment made a view (a dialog's), as on the device.
            (View?.Parent as ViewGroup)?.RemoveView(View);
            OnDestroyView();
            View = null;
            OnDestroy();
            OnDetach();
        }

        public override string ToString() => GetType().Name + (Tag != null ? $" ({Tag})" : "");
    }

    /// <summary>Keeps an activity's (or a fragment's child) fragments and runs their transactions on the UI thread.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        internal readonly FragmentActivity Activity;
        internal readonly Fragment Parent;
        internal readonly List<Fragment> Fragments = new List<Fragment>();
        private readonly List<BackStackRecord> _backStack = new List<BackStackRecord>();

        internal FragmentManager(FragmentActivity activity, Fragment parent) { Activity = activity; Parent = parent; }

        internal bool IsStarted => Parent?.Started ?? Activity.Resumed;
        public const int PopBackStackInclusive = 1;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentByTag(string tag) => Fragments.LastOrDefault(f => f.Tag == tag);
        public int BackStackEntryCount => _backStack.Count;
        public IBackStackEntry GetBackStackEntryAt(int index) => _backStack[index];

        private readonly List<FragmentTransaction> _pending = new List<FragmentTransaction>();

        internal void Enqueue(FragmentTransaction transaction)
        {
            _pending.Add(transaction);
            Host.Post(() => { if (_pending.Remove(transaction)) transaction.CommitNow(); });
        }

        public bool ExecutePendingTransactions()
        {
            var any = _pending.Count > 0;
            while (_pending.Count > 0)
            {
                var next = _pending[0];
                _pending.RemoveAt(0);
                next.CommitNow();
            }
            return any;
        }

        public void PopBackStack() => Host.Post(() => PopBackStackImmediate());
        public void PopBackStack(string name, int flags) => Host.Post(() => Pop(name, flags));

        /// <summary>
        /// Unlike AndroidX, this does not first run pending committed transactions before popping.
        /// </summary>
        public bool PopBackStackImmediate()
        {
            if (_backStack.Count == 0) return false;
            Undo(_backStack.Last());
            return true;
        }

        private void Pop(string name, int flags)
        {
            // A null name with the inclusive flag pops only the top entry here; AndroidX pops the
            // whole back stack in that case.
            var index = name == null ? _backStack.Count - 1 : _backStack.FindLastIndex(r => r.Name == name);
            if (index < 0) return;
            if ((flags & PopBackStackInclusive) == 0) index++;
            while (_backStack.Count > index) Undo(_backStack.Last());
        }

        private void Undo(BackStackRecord record)
        {
            _backStack.Remove(record);
            foreach (var (op, fragment) in Enumerable.Reverse(record.Done))
                if (op == Op.Add) Remove(fragment); else Add(fragment, fragment.ContainerId, fragment.Tag);
        }

        internal enum Op { Add, Remove }

        internal sealed class BackStackRecord : Java.Lang.Object, IBackStackEntry
        {
            public string Name { get; set; }
            public readonly List<(Op, Fragment)> Done = new List<(Op, Fragment)>();
        }

        internal void Run(List<(Op Op, int Container, Fragment Fragment, string Tag, bool Replace)> ops, bool addToBackStack, string name)
        {
            var record = new BackStackRecord { Name = name };
            foreach (var o in ops)
            {
                if (o.Replace)
                    foreach (var old in Fragments.Where(f => f.ContainerId == o.Container && f != o.Fragment).ToList())
                    {
                        Remove(old);
                        record.Done.Add((Op.Remove, old));
                    }
                if (o.Op == Op.Add)
                {
                    if (Fragments.Contains(o.Fragment)) continue;
                    Add(o.Fragment, o.Container, o.Tag);
                }
                else
                {
                    if (!Fragments.Contains(o.Fragment)) continue;
                    Remove(o.Fragment);
                }
                record.Done.Add((o.Op, o.Fragment));
            }
            if (addToBackStack) _backStack.Add(record);
        }

        internal void Add(Fragment fragment, int containerId, string tag)
        {
            fragment.Manager = this;
            fragment.ContainerId = containerId;
            fragment.Tag = tag;
            fragment.IsRemoving = false;
            Fragments.Add(fragment);
            ViewGroup container = null;
            if (containerId != 0)
            {
                var root = Parent != null ? Parent.View : Activity.ContentView;
                container = root?.FindViewById<ViewGroup>(containerId)
                            ?? throw new Java.Lang.IllegalArgumentException($"No view found for id 0x{containerId:x} ({Host.ResourceName("Id", containerId)}) for fragment {fragment}");
            }
            fragment.MoveUp(container);
            Activity.InvalidateOptionsMenu();
        }

        internal void Remove(Fragment fragment)
        {
            fragment.IsRemoving = true;
            Fragments.Remove(fragment);
            fragment.MoveDown();
            fragment.Manager = null;
            Activity.InvalidateOptionsMenu();
        }

        internal void StartAll() { foreach (var f in Fragments.ToList()) f.Start(); }
        internal void StopAll() { foreach (var f in Fragments.ToList()) f.Stop(); }
        internal void RemoveAll() { foreach (var f in Fragments.ToList()) Remove(f); }

        /// <summary>Every fragment of this manager and its children, outermost first.</summary>
        internal IEnumerable<Fragment> All() => Fragments.SelectMany(f => new[] { f }.Concat(f.Children?.All() ?? Enumerable.Empty<Fragment>()));

        public interface IBackStackEntry { string Name { get; } }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager _manager;
        private readonly List<(FragmentManager.Op, int, Fragment, string, bool)> _ops = new List<(FragmentManager.Op, int, Fragment, string, bool)>();
        private bool _addToBackStack;
        private string _name;

        internal FragmentTransaction(FragmentManager manager) => _manager = manager;

        public const int TransitFragmentFade = 4099;

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) { _ops.Add((FragmentManager.Op.Add, containerViewId, fragment, tag, false)); return this; }
        public FragmentTransaction Add(Fragment fragment, string tag) => Add(0, fragment, tag);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) { _ops.Add((FragmentManager.Op.Add, containerViewId, fragment, tag, true)); return this; }
        public FragmentTransaction Remove(Fragment fragment) { _ops.Add((FragmentManager.Op.Remove, 0, fragment, null, false)); return this; }
        public FragmentTransaction AddToBackStack(string name) { _addToBackStack = true; _name = name; return this; }
        /// <summary>
        /// The animation and transition setters are ignored; fragments appear and disappear at
        /// once.
        /// </summary>
        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;
        public FragmentTransaction SetTransition(int transit) => this;

        /// <summary>
        /// Always returns 0, whereas AndroidX returns the back stack entry's id when AddToBackStack
        /// was called, and a negative number otherwise.
        /// </summary>
        public int Commit() { _manager.Enqueue(this); return 0; }
        public void CommitNow() => _manager.Run(_ops.ToList(), _addToBackStack, _name);
    }

    public class FragmentActivity : Activity
    {
        public FragmentActivity() { }
        protected FragmentActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        private FragmentManager _fragments;
        public FragmentManager SupportFragmentManager => _fragments ??= new FragmentManager(this, null);

        protected override void OnStart() { base.OnStart(); Host.Post(() => { if (Resumed) SupportFragmentManager.StartAll(); }); }
        protected override void OnStop() { SupportFragmentManager.StopAll(); base.OnStop(); }
        protected override void OnDestroy() { SupportFragmentManager.RemoveAll(); base.OnDestroy(); }

        /// <summary>Back pops the fragment back stack first, as on the device.</summary>
        public override void OnBackPressed()
        {
            if (SupportFragmentManager.PopBackStackImmediate()) return;
            base.OnBackPressed();
        }

        /// <summary>
        /// Passes the result to every fragment, unlike AndroidX, which delivers it only to the
        /// fragment that started the request.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            foreach (var f in SupportFragmentManager.All().ToList()) f.OnActivityResult(requestCode, (int)resultCode, data);
        }
    }

    /// <summary>A fragment shown in a dialog window, kept by the host like any dialog.</summary>
    public class DialogFragment : Fragment
    {
        public DialogFragment() { }
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;
        public bool ShowsDialog { get; set; } = true;

        /// <summary>As on Android, a dialog fragment added into a container shows inline, not as a dialog.</summary>
        public override void OnCreate(Bundle savedInstanceState) => ShowsDialog = ContainerId == 0;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Context);
        public virtual void OnDismiss(IDialogInterface dialog) { if (IsAdded && !_dismissing) Dismiss(); }
        public virtual void OnCancel(IDialogInterface dialog) { }

        /// <summary>
        /// The style and theme are ignored in this stub.
        /// </summary>
        public void SetStyle(int style, int theme) { }

        public virtual void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();

        private bool _dismissing;

        public virtual void Dismiss()
        {
            if (_dismissing) return;
            _dismissing = true;
            Dialog?.Dismiss();
            if (Manager != null) Manager.BeginTransaction().Remove(this).CommitNow();
            _dismissing = false;
        }


        internal override View CreateView(ViewGroup container)
        {
            if (!ShowsDialog) return base.CreateView(container);
            Dialog = OnCreateDialog(null);
            Dialog.Owner = this;
            var view = OnCreateView(LayoutInflater, null, null);
            if (view != null) Dialog.SetContentView(view);
            Dialog.SetCancelable(Cancelable);
            Dialog.Show();
            return view;
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Fragment.App.FragmentActivity
    {
        public AppCompatActivity() { }
        protected AppCompatActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public ActionBar SupportActionBar { get; private set; }
        public void SetSupportActionBar(Widget.Toolbar toolbar) => SupportActionBar = toolbar == null ? null : new ActionBar(toolbar);
    }

    public class ActionBar : Java.Lang.Object
    {
        private readonly Widget.Toolbar _toolbar;
        internal ActionBar(Widget.Toolbar toolbar) => _toolbar = toolbar;
        public string Title { get => _toolbar.Title; set => _toolbar.Title = value; }
        public string Subtitle { get => _toolbar.Subtitle; set => _toolbar.Subtitle = value; }
        /// <summary>
        /// Ignored in this stub; the title stays shown.
        /// </summary>
        public void SetDisplayShowTitleEnabled(bool showTitle) { }
    }

    public class AlertDialog : AlertDialogBase
    {
        protected AlertDialog(Context context) : base(context) { }

        public class Builder : AlertDialogBuilder<AlertDialog, Builder>
        {
            public Builder(Context context) : base(context) { }
            /// <summary>
            /// The theme is ignored here.
            /// </summary>
            public Builder(Context context, int themeResId) : base(context) { }
            protected override AlertDialog NewDialog() => new AlertDialog(Context);
        }
    }
}
