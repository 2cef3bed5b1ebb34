// Stand-in for Android.Widget adapter views (Spinner, ArrayAdapter), date and time pickers and their dialogs, video view, and Android.Resource ids.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android
{
    /// <summary>Ids of the platform's own resources the app names.</summary>
    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleListItem1 = 17367043, SimpleSpinnerDropDownItem = 17367049, SimpleSpinnerItem = 17367048, SelectDialogItem = 17367057, SelectDialogSingleChoice = 17367058;
        }

        public static class Color
        {
            public const int Transparent = 17170445;
        }

        public static class Attribute
        {
            public const int StateEnabled = 16842910, StateChecked = 16842912, StatePressed = 16842919, ListDivider = 16843284,
                ActionBarSize = 16843499, HomeAsUpIndicator = 16843531, SelectableItemBackground = 16843534, DialogPreferredPadding = 16843700,
                SelectableItemBackgroundBorderless = 16843868;
        }

        public static class Animation
        {
            public const int SlideInLeft = 17432578;
        }

        public static class String
        {
            public const int Cancel = 17039360, Ok = 17039370;
        }

        public static class Style
        {
            public const int ThemeMaterialLightDialog = 16974393;
        }

        public static class Id
        {
            public const int Text1 = 16908308, Content = 16908290, Home = 16908332, Tabcontent = 16908305;
        }
    }

    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Widget
{
    public interface IAdapter
    {
        int Count { get; }
        View GetView(int position, View convertView, ViewGroup parent);
        Java.Lang.Object GetItem(int position);
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, ISpinnerAdapter
    {
        internal event Action Changed;
        public abstract int Count { get; }
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public abstract Java.Lang.Object GetItem(int position);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public void NotifyDataSetChanged() => Changed?.Invoke();
        /// <summary>The text of the row the drop-down shows for the item.</summary>
        internal virtual string ItemText(int position) =>
            GetDropDownView(position, null, null)?.Descendants().OfType<TextView>().Select(t => t.Text).FirstOrDefault(t => !string.IsNullOrEmpty(t))
            ?? GetItem(position)?.ToString();
    }

    /// <summary>One platform text row (android.R.layout.simple_*) per item, showing the item's text.</summary>
    public class ArrayAdapter : BaseAdapter
    {
        internal readonly List<object> Objects;
        /// <summary>
        /// Objects is a copy made here, so later changes to the caller's list are not seen, even
        /// after NotifyDataSetChanged. Android's ArrayAdapter keeps and reads the very list it was
        /// given.
        /// </summary>
        internal ArrayAdapter(Context context, IEnumerable<object> objects) { Context = context; Objects = objects.ToList(); }
        public Context Context { get; }
        public override int Count => Objects.Count;
        public override Java.Lang.Object GetItem(int position) => Objects[position]?.ToString();
        public override View GetView(int position, View convertView, ViewGroup parent) =>
            new TextView(Context) { Id = Resource.Id.Text1, Text = Objects[position]?.ToString() };
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        /// <summary>
        /// The resource id is ignored and every row is a plain TextView with id Text1 (see
        /// GetView), whereas Android inflates the layout it names.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, objects.Cast<object>()) { }
        public new T GetItem(int position) => (T)Objects[position];
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public interface IOnItemSelectedListener
        {
            void OnItemSelected(AdapterView parent, View view, int position, long id);
            void OnNothingSelected(AdapterView parent);
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    /// <summary>Shows the view of the selected item; "select N" picks item N as a tap in the drop-down would.</summary>
    public class Spinner : AdapterView
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        private ISpinnerAdapter _adapter;
        private int _selected = -1;
        public IOnItemSelectedListener OnItemSelectedListener { get; set; }
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public ISpinnerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter is BaseAdapter old) old.Changed -= Refresh;
                _adapter = value;
                if (value is BaseAdapter b) b.Changed += Refresh;
                _selected = value != null && value.Count > 0 ? 0 : -1;
                Refresh();
                if (_selected >= 0) Host.Post(() => Selected(_selected));
            }
        }

        public int SelectedItemPosition => _selected;
        public View SelectedView => ChildCount > 0 ? GetChildAt(0) : null;
        public int Count => _adapter?.Count ?? 0;

        /// <summary>The drop-down's rows as the host lists them.</summary>
        public IReadOnlyList<string> Items => Enumerable.Range(0, Count).Select(i => (_adapter as BaseAdapter)?.ItemText(i)).ToList();

        public virtual void SetSelection(int position) => SetSelectionInt(position);

        /// <summary>As on Android, the two-argument form does not go through the overridable one.</summary>
        public void SetSelection(int position, bool animate) => SetSelectionInt(position);

        private void SetSelectionInt(int position)
        {
            if (_adapter == null || position < 0 || position >= _adapter.Count || position == _selected) return;
            _selected = position;
            Refresh();
            Selected(position);
        }

        private void Selected(int position)
        {
            var view = ChildCount > 0 ? GetChildAt(0) : null;
            // The id passed is always the position, where Android passes the adapter's item id;
            // for ArrayAdapter that is also the position.
            OnItemSelectedListener?.OnItemSelected(this, view, position, position);
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, position));
        }

        private void Refresh()
        {
            RemoveAllViews();
            if (_adapter == null) return;
            if (_selected >= _adapter.Count) _selected = _adapter.Count - 1;
            if (_selected >= 0) AddView(_adapter.GetView(_selected, null, this));
        }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) => DateTime = System.DateTime.Today;
        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs) => DateTime = System.DateTime.Today;

        private IOnDateChangedListener _listener;
        public DateTime DateTime { get; private set; }
        public int Year => DateTime.Year;
        public int Month => DateTime.Month - 1;
        public int DayOfMonth => DateTime.Day;
        /// <summary>
        /// Only stored: Init and UpdateDate still accept dates before it, unlike the Android
        /// picker, which keeps its date at or after the minimum.
        /// </summary>
        public long MinDate { get; set; }
        public bool SpinnersShown { get; set; }
        public bool CalendarViewShown { get; set; }

        public void Init(int year, int monthOfYear, int dayOfMonth, IOnDateChangedListener onDateChangedListener)
        {
            DateTime = new DateTime(year, monthOfYear + 1, dayOfMonth);
            _listener = onDateChangedListener;
        }

        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            DateTime = new DateTime(year, month + 1, dayOfMonth);
            // The listener hears every call, even one that gives the current date, whereas
            // Android's picker returns early when the date does not change.
            _listener?.OnDateChanged(this, year, month, dayOfMonth);
        }

        public interface IOnDateChangedListener { void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth); }
    }

    public class TimePicker : FrameLayout
    {
        /// <summary>
        /// The time starts at 0:00 here, where Android's picker starts at the current time.
        /// </summary>
        public TimePicker(Context context) : base(context) { }
        public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }

        private IOnTimeChangedListener _listener;
        private int _hour, _minute;
        public int Hour { get => _hour; set { _hour = value; _listener?.OnTimeChanged(this, _hour, _minute); } }
        public int Minute { get => _minute; set { _minute = value; _listener?.OnTimeChanged(this, _hour, _minute); } }
        public Java.Lang.Integer CurrentHour { get => new Java.Lang.Integer(Hour); set => Hour = value.Value; }
        public Java.Lang.Integer CurrentMinute { get => new Java.Lang.Integer(Minute); set => Minute = value.Value; }
        public bool Is24HourView { get; private set; }
        public void SetIs24HourView(Java.Lang.Boolean is24HourView) => Is24HourView = is24HourView.Value;
        public void SetOnTimeChangedListener(IOnTimeChangedListener listener) => _listener = listener;

        public interface IOnTimeChangedListener { void OnTimeChanged(TimePicker view, int hourOfDay, int minute); }
    }

    /// <summary>Has no screen to play on: playback ends at once.</summary>
    public class VideoView : SurfaceView
    {
        public VideoView(Context context) : base(context) { }
        public VideoView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        private Media.MediaPlayer.IOnCompletionListener _completion;
        public string VideoPath { get; private set; }
        public bool IsPlaying => false;
        public void SetVideoPath(string path) => VideoPath = path;
        public void SetOnCompletionListener(Media.MediaPlayer.IOnCompletionListener listener) => _completion = listener;
        public void SeekTo(int msec) { }
        public void Pause() { }
        public void Start() => Host.Post(() => _completion?.OnCompletion(new Media.MediaPlayer()));
    }
}

namespace Android.Views
{
    public class SurfaceView : View
    {
        public SurfaceView(Context context) : base(context) { }
        public SurfaceView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class TextureView : View
    {
        /// <summary>
        /// Does nothing, where Android applies the matrix to the shown preview.
        /// </summary>
        public void SetTransform(Graphics.Matrix transform) { }
        public TextureView(Context context) : base(context) { }
        public TextureView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextureView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public interface ISurfaceTextureListener
        {
            void OnSurfaceTextureAvailable(Graphics.SurfaceTexture surface, int width, int height);
            bool OnSurfaceTextureDestroyed(Graphics.SurfaceTexture surface);
            void OnSurfaceTextureSizeChanged(Graphics.SurfaceTexture surface, int width, int height);
            void OnSurfaceTextureUpdated(Graphics.SurfaceTexture surface);
        }

        public ISurfaceTextureListener SurfaceTextureListener { get; set; }

        // The stand-in device's surface is there from the start.
        public bool IsAvailable => true;
        public Graphics.SurfaceTexture SurfaceTexture { get; } = new Graphics.SurfaceTexture(0);
    }
}

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        public interface IOnCompletionListener { void OnCompletion(MediaPlayer mp); }
    }
}

namespace Android.App
{
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        /// <summary>
        /// The theme is ignored here, unlike Android, which styles the dialog with it.
        /// </summary>
        public ProgressDialog(Context context, int theme) : base(context) { }
        public void SetMessage(string message) => Message = message;
    }

    /// <summary>Starts on the given date; the host sets a date with "date Y M D" through DatePicker.UpdateDate and presses OK.</summary>
    public class DatePickerDialog : AlertDialogBase
    {
        private readonly IOnDateSetListener _listener;

        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : base(context)
        {
            _listener = listener;
            DatePicker = new Widget.DatePicker(context);
            DatePicker.Init(year, month, dayOfMonth, null);
            View = DatePicker;
            ButtonsByWhich[ButtonPositive] = ("OK", (s, e) => _listener?.OnDateSet(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth));
            ButtonsByWhich[ButtonNegative] = ("Cancel", null);
        }

        public Widget.DatePicker DatePicker { get; }

        public interface IOnDateSetListener { void OnDateSet(Widget.DatePicker view, int year, int month, int dayOfMonth); }
    }
}
