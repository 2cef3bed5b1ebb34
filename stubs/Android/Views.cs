// Stand-in for Android.Views and Android.Util: real view objects with listeners, view trees, menus and layout inflation from the app's XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using Android.OS;
using Android.Content.Res;

namespace Android.Util
{
    public interface IAttributeSet
    {
        string GetAttributeValue(string namespaceUri, string name);
    }

    /// <summary>The attributes of one element of a layout file.</summary>
    internal sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        internal const string AndroidNs = "http://schemas.android.com/apk/res/android";
        internal readonly XElement Element;
        public XmlAttributeSet(XElement element) => Element = element;

        public string GetAttributeValue(string namespaceUri, string name) =>
            (string)Element.Attributes().FirstOrDefault(a => a.Name.LocalName == name && (namespaceUri == null || a.Name.NamespaceName == namespaceUri));

        internal string Android(string name) => GetAttributeValue(AndroidNs, name);
        internal string Text(string name) => Host.Resolve(Android(name));

        internal int Dimension(string name, int defValue)
        {
            var value = Host.Resolve(Android(name));
            if (value == null) return defValue;
            if (value == "match_parent" || value == "fill_parent") return global::Android.Views.ViewGroup.LayoutParams.MatchParent;
            if (value == "wrap_content") return global::Android.Views.ViewGroup.LayoutParams.WrapContent;
            var number = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            return float.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? (int)f : defValue;
        }
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3 }

    public class TypedValue : Java.Lang.Object
    {
        public int Data { get; set; }
        public int ResourceId { get; set; }
        /// <summary>The device has density 1: a dp or sp is one pixel.</summary>
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => value;
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density => 1f;
        public int WidthPixels => 1080;
        public int HeightPixels => 1920;
    }
}

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public enum LayerType { None = 0, Software = 1, Hardware = 2 }

    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }

    public enum DescendantFocusability { BeforeDescendants = 0x20000, AfterDescendants = 0x40000, BlockDescendants = 0x60000 }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper(Context @base, int themeResId) : base(@base) { }
    }

    public interface IWindowManager { Display DefaultDisplay { get; } }

    public class Display : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay => this;
        /// <summary>
        /// Always 1080 by 1920 pixels, where Android reports the real display's size.
        /// </summary>
        public void GetSize(Graphics.Point outSize) { outSize.X = 1080; outSize.Y = 1920; }
    }

    public enum MeasureSpecMode { Unspecified = 0, Exactly = 0x40000000, AtMost = unchecked((int)0x80000000) }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
        public int CopyFrom(WindowManagerLayoutParams o) { Width = o.Width; Height = o.Height; WindowAnimations = o.WindowAnimations; return 0; }
        public int WindowAnimations { get; set; }
    }

    [Flags]
    public enum SoftInput { StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustResize = 0x10, AdjustPan = 0x20, AdjustNothing = 0x30 }

    [Flags]
    public enum GravityFlags { NoGravity = 0, Center = 0x11, CenterVertical = 0x10, CenterHorizontal = 1, Left = 3, Right = 5, Top = 0x30, Bottom = 0x50, Start = 0x800003, End = 0x800005, FillHorizontal = 7 }

    public interface IViewParent { IViewParent Parent { get; } }

    public class View : Java.Lang.Object
    {
        private static int _nextGeneratedId = 1;

        public View(Context context) => Context = context;
        public View(Context context, IAttributeSet attrs) : this(context) => Apply(attrs as XmlAttributeSet);
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }
        protected View(IntPtr javaReference, Runtime.JniHandleOwnership transfer) { }

        private void Apply(XmlAttributeSet attrs)
        {
            if (attrs == null) return;
            var id = attrs.Android("id");
            if (id != null) Id = Host.ResourceId("Id", id.Substring(id.IndexOf('/') + 1)) is var i && i != 0 ? i : NoId;
            switch (attrs.Android("visibility"))
            {
                case "gone": Visibility = ViewStates.Gone; break;
                case "invisible": Visibility = ViewStates.Invisible; break;
            }
            if (attrs.Android("enabled") == "false") Enabled = false;
            if (attrs.Android("tag") is string tag) Tag = Host.Resolve(tag);
            if (attrs.Android("background") is string background && background.StartsWith("@drawable/"))
                Background = new Graphics.Drawables.Drawable(Host.ResourceId("Drawable", background.Substring("@drawable/".Length)));
        }

        public const int NoId = -1;
        public static int GenerateViewId() => _nextGeneratedId++;

        public Context Context { get; }
        public virtual int Id { get; set; } = NoId;
        public virtual ViewStates Visibility { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public virtual bool Selected { get; set; }
        public bool Activated { get; set; }
        public virtual bool Clickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public float Alpha { get; set; } = 1f;
        public float Elevation { get; set; }
        public float TranslationX { get; set; }
        public float PivotX { get; set; }
        public bool NestedScrollingEnabled { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public float PivotY { get; set; }
        public float TranslationY { get; set; }
        public float Rotation { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public string ContentDescription { get; set; }
        public IViewParent Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Graphics.Drawables.Drawable Background { get; set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right => Left + Width;
        public int Bottom => Top + Height;
        public bool LongClickable { get; set; }
        public int Width { get; protected set; }
        public int Height { get; protected set; }
        public int MeasuredWidth => Width;
        public int MeasuredHeight => Height;
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public bool IsAttachedToWindow { get; private set; }
        public bool HasFocus { get; private set; }
        /// <summary>
        /// Attachment is not checked, so a visible view with no parent counts as shown. Android's
        /// IsShown is false for a view not attached to a window.
        /// </summary>
        public bool IsShown => Visibility == ViewStates.Visible && (Parent is not View p || p.IsShown);
        public Resources Resources => Context.Resources;
        public ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver();
        public Handler Handler { get; } = new Handler();

        public Graphics.Drawables.Drawable Foreground { get; set; }
        public InputMethods.IBinder WindowToken => IsAttachedToWindow ? RootView as InputMethods.IBinder : null;
        public Content.Res.ColorStateList BackgroundTintList { get; set; }
        public int PaddingStart => PaddingLeft;
        /// <summary>
        /// Gives only the translation: Left and Top are not added as they are in Android's getX and
        /// getY.
        /// </summary>
        public float GetX() => TranslationX;
        public float GetY() => TranslationY;
        public void SetX(float x) => TranslationX = x;
        public void SetY(float y) => TranslationY = y;
        public void SetLayerType(LayerType layerType, Graphics.Paint paint) { }
        public void StartAnimation(Animations.Animation animation) => animation.Run();
        public void ClearAnimation() { }
        /// <summary>
        /// Measure only runs OnMeasure, and SetMeasuredDimension writes Width and Height directly.
        /// So measured and laid-out sizes are the same values here, while Android keeps them apart
        /// until layout.
        /// </summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

        public static class MeasureSpec
        {
            public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
        }

        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public virtual void SetBackgroundColor(Graphics.Color color) => Background = new Graphics.Drawables.ColorDrawable(color);
        public virtual void SetBackgroundResource(int resid) => Background = new Graphics.Drawables.Drawable(resid);
        public void SetBackgroundDrawable(Graphics.Drawables.Drawable background) => Background = background;
        /// <summary>
        /// Any key is taken here; Android throws IllegalArgumentException for a key that is not a
        /// resource id.
        /// </summary>
        public void SetTag(int key, Java.Lang.Object tag) => _keyedTags[key] = tag;
        private readonly Dictionary<int, Java.Lang.Object> _keyedTags = new Dictionary<int, Java.Lang.Object>();
        public void SetMinimumHeight(int minHeight) { }
        public virtual IOnFocusChangeListener OnFocusChangeListener { get; set; }

        public virtual void RequestLayout() { }
        public virtual void Invalidate() { }
        public bool Post(Action action) { Host.Post(action); return true; }
        public bool PostDelayed(Action action, long delayMillis) => Handler.PostDelayed(action, delayMillis);

        public bool RequestFocus()
        {
            // Focusable and FocusableInTouchMode are not checked, so any enabled, visible view
            // takes focus. On Android a view that is not focusable refuses it.
            if (!Enabled || Visibility != ViewStates.Visible) return false;
            if (HasFocus) return true;
            var root = this; while (root.Parent is View p) root = p;
            foreach (var other in root.Descendants().Where(v => v.HasFocus && v != this)) other.SetFocus(false);
            SetFocus(true);
            return true;
        }

        /// <summary>As on the device, a group clears the focus of the view in it that holds it.</summary>
        public void ClearFocus() { foreach (var v in Descendants().Where(v => v.HasFocus).ToList()) v.SetFocus(false); }

        private void SetFocus(bool focus)
        {
            if (HasFocus == focus) return;
            HasFocus = focus;
            OnFocusChangeListener?.OnFocusChange(this, focus);
            FocusChange?.Invoke(this, new FocusChangeEventArgs(focus));
        }

        internal virtual IEnumerable<View> Descendants() { yield return this; }

        #region listeners
        private IOnClickListener _clickListener;
        private IOnLongClickListener _longClickListener;
        private IOnTouchListener _touchListener;

        private EventHandler _click;
        /// <summary>As on Android, a view with a click handler takes clicks.</summary>
        public event EventHandler Click { add { _click += value; Clickable = true; } remove => _click -= value; }
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public virtual void SetOnClickListener(IOnClickListener listener) { _clickListener = listener; Clickable = true; }
        public void SetOnLongClickListener(IOnLongClickListener listener) => _longClickListener = listener;
        public void SetOnTouchListener(IOnTouchListener listener) => _touchListener = listener;

        internal bool HasClickListener => _clickListener != null || _click != null;

        public virtual bool PerformClick()
        {
            // Android's performClick calls the listener even on a disabled view, since only touch
            // handling checks Enabled. Here a disabled view returns false and no handler runs.
            if (!Enabled) return false;
            var handled = false;
            if (_clickListener != null) { _clickListener.OnClick(this); handled = true; }
            if (_click != null) { _click(this, EventArgs.Empty); handled = true; }
            return handled;
        }

        /// <summary>Calls the click listener directly, as PerformClick does without its side effects.</summary>
        public bool CallOnClick() => PerformClick();

        public virtual bool PerformLongClick()
        {
            if (!Enabled) return false;
            if (_longClickListener != null) return _longClickListener.OnLongClick(this);
            if (LongClick == null) return false;
            var args = new LongClickEventArgs(true);
            LongClick(this, args);
            return args.Handled;
        }

        /// <summary>Delivers a touch as the device does: the touch listener first, then OnTouchEvent.</summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (_touchListener != null && Enabled && _touchListener.OnTouch(this, e)) return true;
            if (Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled) return true;
            }
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        public interface IOnClickListener { void OnClick(View v); }
        public interface IOnLongClickListener { bool OnLongClick(View v); }
        public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }
        public interface IOnFocusChangeListener { void OnFocusChange(View v, bool hasFocus); }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) => Handled = handled;
            public bool Handled { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) => HasFocus = hasFocus;
            public bool HasFocus { get; }
        }
        #endregion

        #region tree
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public View FindViewById(int id) => id == NoId ? null : Descendants().FirstOrDefault(v => v.Id == id);

        public View RootView { get { var v = this; while (v.Parent is View p) v = p; return v; } }

        internal void Attach(bool attached)
        {
            foreach (var v in Descendants())
            {
                if (v.IsAttachedToWindow == attached) continue;
                v.IsAttachedToWindow = attached;
                if (attached) v.OnAttachedToWindow(); else v.OnDetachedFromWindow();
            }
        }

        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        protected virtual void OnConfigurationChanged(Configuration newConfig) { }
        protected virtual void OnDraw(Graphics.Canvas canvas) { }
        public virtual void Draw(Graphics.Canvas canvas) => OnDraw(canvas);
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { Width = measuredWidth; Height = measuredHeight; }
        #endregion

        public static View Inflate(Context context, int resource, ViewGroup root) => new LayoutInflater(context).Inflate(resource, root);

        public override string ToString() => GetType().Name + (Id != NoId ? "#" + (Host.ResourceName("Id", Id) ?? Id.ToString()) : "");
    }

    public class ViewGroup : View, IViewParent, InputMethods.IBinder
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if ((attrs as XmlAttributeSet)?.Android("animateLayoutChanges") == "true") LayoutTransition = new Animation.LayoutTransition();
        }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        protected ViewGroup(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ChildCount => _children.Count;
        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;
        public Animation.LayoutTransition LayoutTransition { get; set; }
        public bool ClipToPadding { get; set; }
        public void SetClipToPadding(bool clipToPadding) => ClipToPadding = clipToPadding;
        public void SetClipChildren(bool clipChildren) { }
        public DescendantFocusability DescendantFocusability { get; set; } = DescendantFocusability.BeforeDescendants;

        public virtual void AddView(View child) => AddView(child, -1, child.LayoutParameters ?? GenerateDefaultLayoutParams());
        public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());
        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);
        public virtual void AddView(View child, int width, int height) => AddView(child, -1, new LayoutParams(width, height));

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            // As on Android, parameters of another kind are turned into this layout's own (generateLayoutParams).
            var own = @params == null ? null : GenerateLayoutParams(@params.Width, @params.Height);
            if (own != null && !own.GetType().IsInstanceOfType(@params))
            {
                if (@params is MarginLayoutParams m && own is MarginLayoutParams o) o.SetMargins(m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin);
                @params = own;
            }
            child.LayoutParameters = @params;
            child.Parent = this;
            if (index < 0 || index > _children.Count) _children.Add(child); else _children.Insert(index, child);
            if (IsAttachedToWindow) child.Attach(true);
        }

        public virtual void RemoveView(View view)
        {
            if (!_children.Remove(view)) return;
            // As on the device, a view that leaves the window gives up the focus in it (its listener hears it).
            view.ClearFocus();
            view.Parent = null;
            if (view.IsAttachedToWindow) view.Attach(false);
        }

        public virtual void RemoveAllViews() { foreach (var child in _children.ToList()) RemoveView(child); }
        public void RemoveAllViewsInLayout() => RemoveAllViews();

        internal IReadOnlyList<View> Children => _children;

        internal override IEnumerable<View> Descendants()
        {
            yield return this;
            foreach (var child in _children.ToList())
                foreach (var v in child.Descendants())
                    yield return v;
        }

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        internal virtual LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, FillParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public int MarginStart { get => LeftMargin; set => LeftMargin = value; }
            public int MarginEnd { get => RightMargin; set => RightMargin = value; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }

    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        private readonly List<IOnPreDrawListener> _preDraw = new List<IOnPreDrawListener>();
        public void AddOnPreDrawListener(IOnPreDrawListener listener)
        {
            _preDraw.Add(listener);
            // The listener is called once, on the next posted turn, and what it returns is
            // ignored. Android calls it before every frame while it stays registered, and a false
            // return cancels that draw.
            Host.Post(() => { if (_preDraw.Contains(listener)) listener.OnPreDraw(); });
        }
        public void RemoveOnPreDrawListener(IOnPreDrawListener victim) => _preDraw.Remove(victim);
        public interface IOnPreDrawListener { bool OnPreDraw(); }
    }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6 }

    public sealed class MotionEvent : Java.Lang.Object
    {
        private MotionEvent(MotionEventActions action, float x, float y) { Action = action; _x = x; _y = y; }
        private readonly float _x, _y;
        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked => Action;
        public float GetX() => _x;
        public float GetY() => _y;
        /// <summary>
        /// The pointer index is ignored: every event has the one pointer given to Obtain.
        /// </summary>
        public float GetX(int pointerIndex) => _x;
        public float GetY(int pointerIndex) => _y;
        /// <summary>
        /// Down time, event time and meta state are dropped.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent(action, x, y);
        public void Recycle() { }
    }

    public class Window : Java.Lang.Object
    {
        public SoftInput SoftInputMode { get; private set; }
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public IWindowManager WindowManager { get; } = new Display();
        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
        /// <summary>
        /// SetBackgroundDrawableResource, SetGravity, SetLayout and SetBackgroundDrawable do
        /// nothing, so the window's look, size and place never change here.
        /// </summary>
        public void SetBackgroundDrawableResource(int resId) { }
        public void SetGravity(GravityFlags gravity) { }
        public void SetLayout(int width, int height) { }
        public void SetBackgroundDrawable(Graphics.Drawables.Drawable drawable) { }
    }

    #region layout inflation
    /// <summary>Builds view trees from the app's Resources/layout/NAME.xml, NAME found from the id in the app's Resource.Layout.</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        private static Dictionary<string, Type> _viewTypes;
        private static readonly string[] PlainPackages = { "Android.Widget.", "Android.Views.", "Android.Webkit." };

        internal LayoutInflater(Context context) => Context = context;
        public Context Context { get; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            // Every platform layout id (high byte 0x01) gives the same plain TextView with id
            // Text1. Android inflates each such layout, some of them with other view classes.
            if (resource >> 24 == 0x01)
            {
                // android.R.layout.simple_*: one text row
                var row = new Widget.TextView(Context) { Id = Android.Resource.Id.Text1 };
                if (root != null && attachToRoot) { root.AddView(row); return root; }
                return row;
            }
            var element = Host.LoadResource("layout", "Layout", resource);
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                InflateChildren(element, root);
                return root;
            }
            var view = CreateView(element, root);
            if (root != null && attachToRoot) { root.AddView(view); return root; }
            return view;
        }

        private View CreateView(XElement element, ViewGroup parent)
        {
            var attrs = new XmlAttributeSet(element);
            var name = element.Name.LocalName == "view" ? (string)element.Attribute("class") : element.Name.LocalName;
            var type = FindViewType(name) ?? throw new InflateException($"Binary XML: Error inflating class {name}");
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            var view = ctor != null ? (View)ctor.Invoke(new object[] { Context, attrs })
                                    : (View)Activator.CreateInstance(type, Context);
            // Units are dropped and the number is kept at density 1, so "16dp" gives 16 and
            // "12.5sp" gives 12. A missing width or height becomes WrapContent, where Android
            // throws for a missing layout_width or layout_height.
            var width = attrs.Dimension("layout_width", ViewGroup.LayoutParams.WrapContent);
            var height = attrs.Dimension("layout_height", ViewGroup.LayoutParams.WrapContent);
            view.LayoutParameters = parent?.GenerateLayoutParams(width, height) ?? new ViewGroup.LayoutParams(width, height);
            if (view is ViewGroup group) InflateChildren(element, group);
            return view;
        }

        private void InflateChildren(XElement element, ViewGroup parent)
        {
            foreach (var child in element.Elements())
            {
                switch (child.Name.LocalName)
                {
                    case "include":
                        var layout = (string)child.Attribute("layout");
                        var id = Host.ResourceId("Layout", layout.Substring(layout.IndexOf('/') + 1));
                        var before = parent.ChildCount;
                        Inflate(id, parent, true);
                        // Only the include's android:id is applied, and only when exactly one view
                        // was added. Its layout_width and layout_height are not copied onto the
                        // included view as Android does.
                        var includeId = new XmlAttributeSet(child).Android("id");
                        if (includeId != null && parent.ChildCount == before + 1)
                            parent.GetChildAt(before).Id = Host.ResourceId("Id", includeId.Substring(includeId.IndexOf('/') + 1));
                        break;
                    // These elements are skipped, so the parent is not given focus and no keyed
                    // tag is set, as Android would do.
                    case "requestFocus":
                    case "tag":
                        break;
                    default:
                        parent.AddView(CreateView(child, parent), -1, null);
                        var added = parent.GetChildAt(parent.ChildCount - 1);
                        added.LayoutParameters ??= parent.GenerateLayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                        break;
                }
            }
        }

        /// <summary>Plain names are looked for in Android.Widget/Views; dotted names match a view class's full name (Java spelling).</summary>
        internal static Type FindViewType(string name)
        {
            if (_viewTypes == null)
            {
                // Names match ignoring case, so a class spelled in any case is found, while
                // Android's class lookup is case-sensitive.
                var types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToList();
                if (Host.AppAssembly != null && !assemblies.Contains(Host.AppAssembly)) assemblies.Add(Host.AppAssembly);
                foreach (var assembly in assemblies)
                {
                    Type[] all;
                    try { all = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
                    foreach (var t in all.Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition && t.FullName != null))
                    {
                        var fullName = t.FullName.Replace('+', '.');
                        types.TryAdd(fullName, t);
                        if (fullName.StartsWith("Google.")) types.TryAdd("com." + fullName, t);
                    }
                }
                _viewTypes = types;
            }
            if (!name.Contains('.'))
                return PlainPackages.Select(p => _viewTypes.TryGetValue(p + name, out var t) ? t : null).FirstOrDefault(t => t != null);
            return _viewTypes.TryGetValue(name, out var type) ? type : null;
        }
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message) { }
    }
    #endregion

    #region menus
    public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4, CollapseActionView = 8 }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title);
        IMenuItem Add(string title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
        void Clear();
        void RemoveItem(int id);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        int GroupId { get; }
        string TitleFormatted { get; }
        Graphics.Drawables.Drawable Icon { get; }
        ISubMenu SubMenu { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsChecked { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Graphics.Drawables.Drawable icon);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetShowAsAction(ShowAsAction actionEnum);
        IMenuItem SetActionView(View view);
        IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener menuItemClickListener);
    }

    public interface ISubMenu : IMenu { }

    public interface IMenuItemOnMenuItemClickListener { bool OnMenuItemClick(IMenuItem item); }

    /// <summary>A list of items, as a menu of a toolbar, popup, navigation bar or activity.</summary>
    public class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();
        internal readonly Context Context;
        internal Action Changed;
        public Menu(Context context) => Context = context;

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(this, groupId, itemId, order) { Title = title };
            var at = Items.FindIndex(i => i.Order > order);
            if (at < 0) Items.Add(item); else Items.Insert(at, item);
            Changed?.Invoke();
            return item;
        }

        public IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title) => Add(groupId, itemId, order, title?.ToString());
        public IMenuItem Add(string title) => Add(0, 0, 0, title);
        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id) ?? Items.Select(i => i.Sub?.FindItem(id)).FirstOrDefault(i => i != null);
        public IMenuItem GetItem(int index) => Items[index];
        public int Size() => Items.Count;
        public void Clear() { Items.Clear(); Changed?.Invoke(); }
        public void RemoveItem(int id) { Items.RemoveAll(i => i.ItemId == id); Changed?.Invoke(); }

        /// <summary>Finds an item by id name (of Resource.Id), title or position (0-based), as the host names it; items of submenus by id name or title.</summary>
        public IMenuItem Find(string key) =>
            Items.FirstOrDefault(i => i.IsVisible && (Host.ResourceName("Id", i.ItemId) == key || string.Equals(i.Title, key, StringComparison.OrdinalIgnoreCase)))
            ?? Items.Where(i => i.IsVisible && i.Sub != null).Select(i => i.Sub.Find(key)).FirstOrDefault(i => i != null)
            ?? (int.TryParse(key, out var n) && n >= 0 && n < Items.Count(i => i.IsVisible) ? Items.Where(i => i.IsVisible).ElementAt(n) : null);
    }

    public class SubMenu : Menu, ISubMenu
    {
        internal SubMenu(Context context) : base(context) { }
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        private readonly Menu _menu;
        internal MenuItem(Menu menu, int groupId, int id, int order) { _menu = menu; GroupId = groupId; ItemId = id; Order = order; }
        public int GroupId { get; }
        internal int Order;
        internal IMenuItemOnMenuItemClickListener ClickListener;
        public int ItemId { get; }
        public string Title { get; set; }
        public string TitleFormatted => Title;
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsChecked { get; private set; }
        public bool IsCheckable { get; private set; }
        public int IconRes { get; private set; }
        public Graphics.Drawables.Drawable Icon => IconRes != 0 ? _icon ??= new Graphics.Drawables.Drawable(IconRes) : _icon;
        private Graphics.Drawables.Drawable _icon;
        public View ActionView { get; private set; }
        internal SubMenu Sub;
        public ISubMenu SubMenu => Sub;
        public ShowAsAction ShowAsAction { get; private set; }

        public IMenuItem SetTitle(string title) { Title = title; return this; }
        public IMenuItem SetIcon(int iconRes) { IconRes = iconRes; _icon = null; return this; }
        public IMenuItem SetIcon(Graphics.Drawables.Drawable icon) { IconRes = 0; _icon = icon; return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetChecked(bool @checked) { IsChecked = @checked; return this; }
        public IMenuItem SetCheckable(bool checkable) { IsCheckable = checkable; return this; }
        public IMenuItem SetShowAsAction(ShowAsAction actionEnum) { ShowAsAction = actionEnum; return this; }
        public IMenuItem SetActionView(View view) { ActionView = view; return this; }
        public IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener listener) { ClickListener = listener; return this; }

        internal bool Invoke() => ClickListener?.OnMenuItemClick(this) == true;
        public override string ToString() => Title ?? Host.ResourceName("Id", ItemId) ?? ItemId.ToString();
    }

    /// <summary>Reads the app's Resources/menu/NAME.xml into a menu.</summary>
    public class MenuInflater : Java.Lang.Object
    {
        private readonly Context _context;
        public MenuInflater(Context context) => _context = context;

        public void Inflate(int menuRes, IMenu menu) => Inflate(Host.LoadResource("menu", "Menu", menuRes), menu);

        private void Inflate(XElement element, IMenu menu)
        {
            // Groups are flattened: each item gets group id 0 and the group's own attributes are
            // not read. Of an item's attributes, showAsAction, checkable and actionViewClass are
            // also ignored, unlike Android's MenuInflater.
            var items = element.Elements().SelectMany(e => e.Name.LocalName == "group" ? e.Elements() : new[] { e }).Where(e => e.Name.LocalName == "item");
            foreach (var item in items)
            {
                var attrs = new XmlAttributeSet(item);
                var id = attrs.Android("id");
                var order = int.TryParse(attrs.Android("orderInCategory"), out var o) ? o : 0;
                var added = menu.Add(0, id != null ? Host.ResourceId("Id", id.Substring(id.IndexOf('/') + 1)) : 0, order, attrs.Text("title"));
                if (attrs.Android("visible") == "false") added.SetVisible(false);
                if (attrs.Android("enabled") == "false") added.SetEnabled(false);
                if (attrs.Android("checked") == "true") added.SetChecked(true);
                var icon = attrs.Android("icon");
                if (icon != null) added.SetIcon(Host.ResourceId("Drawable", icon.Substring(icon.IndexOf('/') + 1)));
                var sub = item.Elements().FirstOrDefault(e => e.Name.LocalName == "menu");
                if (sub != null) Inflate(sub, ((MenuItem)added).Sub = new SubMenu(_context));
            }
        }
    }
    #endregion
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    [Flags]
    public enum ShowFlags { Implicit = 1, Forced = 2 }

    /// <summary>The device has no soft keyboard to show or hide.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => true;
        public bool IsAcceptingText => false;
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { }
    }

    public interface IBinder { }

    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }
}
