// Stand-in for Android.Widget and Android.Text: text views with TextChanged, buttons, layouts, adapter views, toasts.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) => Editable = editable;
        public IEditable Editable { get; }
    }

    public interface IEditable : Java.Lang.ICharSequence { }

    internal sealed class Editable : Java.Lang.Object, IEditable
    {
        private readonly string _text;
        public Editable(string text) => _text = text;
        public override string ToString() => _text;
    }

    /// <summary>Keeps a text no longer than Max characters.</summary>
    public class InputFilterLengthFilter : Java.Lang.Object, Widget.IInputFilter
    {
        public InputFilterLengthFilter(int max) => Max = max;
        public int Max { get; }
    }

    public interface ITextWatcher
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);
        void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
    }

    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
        NumberFlagDecimal = 0x2000, NumberFlagSigned = 0x1000,
        TextFlagCapSentences = 0x4000, TextFlagCapWords = 0x2000, TextFlagMultiLine = 0x20000, TextFlagNoSuggestions = 0x80000,
        TextVariationEmailAddress = 0x20, TextVariationPassword = 0x80, TextVariationVisiblePassword = 0x90, TextVariationUri = 0x10, TextVariationPersonName = 0x60, TextVariationPostalAddress = 0x70,
    }
}

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public enum AutoSizeTextType { None = 0, Uniform = 1 }

    public class TextView : View
    {
        private string _text = "";

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) => Apply(attrs as XmlAttributeSet);
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        protected TextView(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        private void Apply(XmlAttributeSet attrs)
        {
            if (attrs == null) return;
            _text = attrs.Text("text") ?? "";
            Hint = attrs.Text("hint");
        }

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        private readonly List<ITextWatcher> _watchers = new List<ITextWatcher>();

        public virtual string Text
        {
            get => _text;
            set
            {
                value ??= "";
                foreach (var f in Filters.OfType<InputFilterLengthFilter>()) if (value.Length > f.Max) value = value.Substring(0, f.Max);
                var old = _text;
                var wrapped = new Editable(old);
                BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old, 0, old.Length, value.Length));
                foreach (var w in _watchers.ToList()) w.BeforeTextChanged(wrapped, 0, old.Length, value.Length);
                _text = value;
                var now = new Editable(value);
                TextChanged?.Invoke(this, new TextChangedEventArgs(value, 0, old.Length, value.Length));
                foreach (var w in _watchers.ToList()) w.OnTextChanged(now, 0, old.Length, value.Length);
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(now));
                foreach (var w in _watchers.ToList()) w.AfterTextChanged(now);
            }
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => new Editable(_text);
            set => Text = value?.ToString();
        }

        public void SetText(string text, BufferType type) => Text = text;
        public void SetText(Java.Lang.ICharSequence text, BufferType type) => Text = text?.ToString();
        public Content.Res.ColorStateList TextColors { get; private set; } = new Content.Res.ColorStateList(Graphics.Color.Black);
        public TextUtils.TruncateAt Ellipsize { get; set; }
        public Text.Method.LinkMovementMethod MovementMethod { get; set; }
        public bool LinksClickable { get; set; } = true;
        public Text.Util.MatchOptions AutoLinkMask { get; set; }
        public int LineHeight => (int)TextSize;
        public Text.TextPaint Paint { get; } = new Text.TextPaint();
        /// <summary>
        /// Ignored here, whereas Android limits the view's width to maxPixels.
        /// </summary>
        public void SetMaxWidth(int maxPixels) { }
        public void SetText(int resid) => Text = Context.GetString(resid);
        public void AddTextChangedListener(ITextWatcher watcher) => _watchers.Add(watcher);
        public void RemoveTextChangedListener(ITextWatcher watcher) => _watchers.Remove(watcher);

        public string Hint { get; set; }
        public InputTypes InputType { get; set; }
        public Views.InputMethods.ImeAction ImeOptions { get; set; }
        public string Error { get; set; }
        public GravityFlags Gravity { get; set; }
        public float TextSize { get; set; } = 14f;
        public Graphics.Typeface Typeface { get; set; }
        public int MaxLines { get; private set; } = int.MaxValue;

        public virtual void SetTextColor(Graphics.Color color) => TextColors = new Content.Res.ColorStateList(color);
        public virtual void SetTextColor(Content.Res.ColorStateList colors) => TextColors = colors;
        /// <summary>
        /// The hint colour is ignored here, whereas Android applies it to the hint text.
        /// </summary>
        public void SetHintTextColor(Graphics.Color color) { }
        /// <summary>
        /// Stores size as given without converting by unit, whereas Android converts it to pixels,
        /// so TextSize and LineHeight read back in the caller's unit.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        /// <summary>
        /// The style argument is ignored here, whereas Android applies it to the typeface, deriving
        /// a bold or italic face where needed.
        /// </summary>
        public void SetTypeface(Graphics.Typeface tf, Graphics.TypefaceStyle style) => Typeface = tf;
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        /// <summary>
        /// Ignored here, whereas Android sets a minimum height in lines.
        /// </summary>
        public void SetMinLines(int minLines) { }
        /// <summary>
        /// Does nothing here, whereas Android makes the view exactly that many lines tall, which
        /// also changes its maximum line count.
        /// </summary>
        public void SetLines(int lines) { }
        /// <summary>
        /// Passing false leaves MaxLines unchanged here, whereas Android lifts the line limit
        /// again.
        /// </summary>
        public void SetSingleLine(bool singleLine) { if (singleLine) MaxLines = 1; }
        public void SetSingleLine() => SetSingleLine(true);
        /// <summary>
        /// Ignored here, whereas Android shows the text in capitals.
        /// </summary>
        public void SetAllCaps(bool allCaps) { }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(int start, int top, int end, int bottom) { }
        public void SetTextIsSelectable(bool selectable) { }
        public void SetCursorVisible(bool visible) { }
        public void SetFilters(IInputFilter[] filters) => Filters = filters;
        public IInputFilter[] Filters { get; private set; } = new IInputFilter[0];

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

        public override string ToString() => base.ToString() + " \"" + _text + "\"";
    }

    public interface IInputFilter { }


    /// <summary>Focusable from the start, as the platform makes fields.</summary>
    public class EditText : TextView
    {
        public EditText(Context context) : base(context) => Focusable = FocusableInTouchMode = true;
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) => Focusable = FocusableInTouchMode = true;
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) => Focusable = FocusableInTouchMode = true;
        protected EditText(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int SelectionStart { get; private set; }
        /// <summary>
        /// Stores the index without a bounds check, whereas Android throws
        /// IndexOutOfBoundsException for an index beyond the text's length.
        /// </summary>
        public void SetSelection(int index) => SelectionStart = index;
    }

    /// <summary>Clickable from the start, as the platform's button style makes buttons and check boxes.</summary>
    public class Button : TextView
    {
        public Button(Context context) : base(context) => Clickable = true;
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) => Clickable = true;
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) => Clickable = true;
        protected Button(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class CompoundButton : Button
    {
        private bool _checked;

        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) => _checked = (attrs as XmlAttributeSet)?.Android("checked") == "true";
        public CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        protected CompoundButton(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public Content.Res.ColorStateList ButtonTintList { get; set; }
        private IOnCheckedChangeListener _listener;
        public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) => _listener = listener;

        public virtual bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value) return;
                _checked = value;
                _listener?.OnCheckedChanged(this, value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public virtual void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            if (!Enabled) return false;
            Toggle();
            base.PerformClick();
            return true;
        }

        public interface IOnCheckedChangeListener { void OnCheckedChanged(CompoundButton buttonView, bool isChecked); }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) => IsChecked = isChecked;
            public bool IsChecked { get; }
        }

        public override string ToString() => base.ToString() + (Checked ? " [x]" : " [ ]");
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Switch : CompoundButton
    {
        public bool ShowText { get; set; }
        public string TextOn { get; set; }
        public string TextOff { get; set; }
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ImageView(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ImageResource { get; private set; }
        public Graphics.Drawables.Drawable Drawable { get; private set; }
        public ScaleType Scale { get; private set; }

        public virtual void SetImageResource(int resId) { ImageResource = resId; Drawable = new Graphics.Drawables.Drawable(resId); }
        public virtual void SetImageDrawable(Graphics.Drawables.Drawable drawable) => Drawable = drawable;
        public virtual void SetImageBitmap(Graphics.Bitmap bm) => Drawable = new Graphics.Drawables.BitmapDrawable(bm);
        /// <summary>
        /// The colour filter overloads are ignored here, whereas Android tints the drawn image.
        /// </summary>
        public void SetColorFilter(Graphics.Color color) { }
        public void SetColorFilter(Graphics.ColorFilter cf) { }
        /// <summary>
        /// Ignored here, whereas Android limits the image view's width.
        /// </summary>
        public void SetMaxWidth(int maxWidth) { }
        public void SetColorFilter(Graphics.Color color, Graphics.PorterDuff.Mode mode) { }
        public void SetScaleType(ScaleType scaleType) => Scale = scaleType;
        public Content.Res.ColorStateList ImageTintList { get; set; }

        public enum ScaleType { Matrix, FitXy, FitStart, FitCenter, FitEnd, Center, CenterCrop, CenterInside }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        /// <summary>
        /// Stored as given, whereas Android clamps progress to the range 0 to Max.
        /// </summary>
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
        public bool Indeterminate { get; set; }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr) { }
        protected FrameLayout(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) => Gravity = gravity;
            public GravityFlags Gravity { get; set; }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) =>
            Orientation = (attrs as XmlAttributeSet)?.Android("orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }
        protected LinearLayout(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Orientation Orientation { get; set; }
        public int DividerPadding { get; set; }
        /// <summary>
        /// Ignored here, whereas Android positions the children by this gravity.
        /// </summary>
        public void SetGravity(GravityFlags gravity) { }
        public void SetHorizontalGravity(GravityFlags horizontalGravity) { }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) => Weight = weight;
            public LayoutParams(ViewGroup.LayoutParams p) : base(p) { }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Ignored here, whereas Android positions the children by this gravity.
        /// </summary>
        public void SetGravity(GravityFlags gravity) { }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : MarginLayoutParams
        {
            private readonly Dictionary<LayoutRules, int> _rules = new Dictionary<LayoutRules, int>();
            public LayoutParams(int width, int height) : base(width, height) { }
            public void AddRule(LayoutRules verb) => _rules[verb] = -1;
            public void AddRule(LayoutRules verb, int subject) => _rules[verb] = subject;
            public void RemoveRule(LayoutRules verb) => _rules.Remove(verb);
        }
    }

    public enum LayoutRules { LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15, AlignParentStart = 20, AlignParentEnd = 21 }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public enum FocusSearchDirection { Up = 33, Down = 130 }

    public class HorizontalScrollView : FrameLayout
    {
        public bool HorizontalScrollBarEnabled { get; set; }
        /// <summary>
        /// Does not scroll here, whereas Android animates the scroll position to x, y.
        /// </summary>
        public void SmoothScrollTo(int x, int y) { }
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class TableLayout : LinearLayout
    {
        public TableLayout(Context context) : base(context) { }
        public TableLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class TableRow : LinearLayout
    {
        public TableRow(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    /// <summary>A toast is printed and kept in Host.Toasts.</summary>
    public class Toast : Java.Lang.Object
    {
        private readonly string _text;
        private Toast(string text) => _text = text;
        /// <summary>
        /// The duration is ignored here, and Show records the text instead of displaying it.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.GetString(resId));
        /// <summary>
        /// Does nothing here, whereas Android hides a toast that is showing; the text stays in
        /// Host.Toasts.
        /// </summary>
        public void Cancel() { }

        public void Show()
        {
            Host.Toasts.Add(_text);
            Host.Report("toast", _text);
        }
    }
}

namespace Android.Widget
{
    /// <summary>A menu anchored to a view; while shown it is Host.Popup, where the host reads and answers it.</summary>
    public class PopupMenu : Java.Lang.Object
    {
        private readonly Context _context;
        internal Func<IMenuItem, bool> Listener;
        private readonly AndroidX.AppCompat.View.Menu.MenuPopupHelper mPopup;

        public PopupMenu(Context context, View anchor)
        {
            _context = context;
            Anchor = anchor;
            var menu = new AndroidX.AppCompat.View.Menu.MenuBuilder(context) { Popup = this };
            Menu = menu;
            mPopup = new AndroidX.AppCompat.View.Menu.MenuPopupHelper(context, menu, anchor);
        }

        public View Anchor { get; }
        public IMenu Menu { get; }
        public MenuInflater MenuInflater => new MenuInflater(_context);
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public void Inflate(int menuRes) => MenuInflater.Inflate(menuRes, Menu);
        public void SetOnMenuItemClickListener(IOnMenuItemClickListener listener) => Listener = listener == null ? null : listener.OnMenuItemClick;
        public void Show() => Host.Popup = this;
        public void Dismiss() { if (Host.Popup == this) Host.Popup = null; }

        /// <summary>What tapping an item does: the item's own handler, else the menu's listener; then the menu closes.</summary>
        public bool Select(IMenuItem item)
        {
            Dismiss();
            if (((MenuItem)item).Invoke()) return true;
            if (Listener != null) return Listener(item);
            if (MenuItemClick == null) return false;
            var args = new MenuItemClickEventArgs(true, item);
            MenuItemClick(this, args);
            return args.Handled;
        }

        public interface IOnMenuItemClickListener { bool OnMenuItemClick(IMenuItem item); }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }
    }

    /// <summary>Action items shown in a bar; tapping one calls the listener.</summary>
    public class ActionMenuView : LinearLayout
    {
        public ActionMenuView(Context context) : base(context) => Menu = new Menu(context);
        public ActionMenuView(Context context, IAttributeSet attrs) : base(context, attrs) => Menu = new Menu(context);
        public IMenu Menu { get; }
        private IOnMenuItemClickListener _listener;
        public void SetOnMenuItemClickListener(IOnMenuItemClickListener listener) => _listener = listener;
        public bool Select(IMenuItem item) => ((MenuItem)item).Invoke() || _listener?.OnMenuItemClick(item) == true;
        public interface IOnMenuItemClickListener { bool OnMenuItemClick(IMenuItem item); }
    }
}
