/*
 * Builds an alert dialog for picking a date and time. It has a pager with one page per part, a
 * bottom bar with a calendar item and a clock item, and OK and Cancel buttons. The bar item ids 0
 * and 1 double as page indexes, and each side moves the other when it changes. The pager adapter
 * holds a weak reference to this builder and reports values through OnDateTimeSet, which keeps the
 * latest DateTime; OK asks the adapter to update once more and passes DateTime to the listener
 * given in the constructor. DateTimeWrapper sizes the window to its content once Show has linked
 * it to the dialog.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.BottomNavigation;
using System;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Views
{
    public class DateTimePickerDialog : AndroidX.AppCompat.App.AlertDialog.Builder, BottomNavigationView.IOnNavigationItemSelectedListener, IOnDateTimeSetListener, ViewPager.IOnPageChangeListener
    {
        private DateTimeViewPager _dateTimeViewPager;
        private DateTimeViewPagerAdapter _dateTimeAdapter;
        private BottomNavigationView _bottomBar;
        /// <summary>
        /// Only the three-argument constructor sets this; with the other constructors OnSave
        /// notifies no one.
        /// </summary>
        private readonly WeakReference<IOnDateTimeSetListener> _listener;
        private DateTimeWrapper _layout;
        public DateTime DateTime { get; private set; }

        /// <summary>
        /// Paired with States by index and built anew on each read.
        /// </summary>
        private int[] Colors => new int[]{
            Color.White,
            Color.ParseColor("#99FFFFFF"),
            Color.LightGray
        };
        /// <summary>
        /// A color state list uses the first matching set, so checked has to come before enabled,
        /// because a checked item is also enabled; the last entry covers disabled items.
        /// </summary>
        private int[][] States => new int[][] {
                new int[] { Android.Resource.Attribute.StateChecked },
                new int[] { Android.Resource.Attribute.StateEnabled },
                new int[] { -Android.Resource.Attribute.StateEnabled }
        };

        public DateTimePickerDialog(Context context) : base(context)
        {
            Initialize();
        }

        public DateTimePickerDialog(Context context, int themeResId) : base(context, themeResId)
        {
            Initialize();
        }

        public DateTimePickerDialog(Context context, IOnDateTimeSetListener listener, DateTime dateTime) : base(context)
        {
            _listener = new WeakReference<IOnDateTimeSetListener>(listener);
            // Set before Initialize so the adapter created there starts from this value; the other
            // constructors leave it at its default.
            DateTime = dateTime;
            Initialize();
        }

        private void Initialize()
        {
            _layout = new DateTimeWrapper(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent),
            };
            var content = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical,
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };
            content.AddView(_dateTimeViewPager = new DateTimeViewPager(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
            });
            content.AddView(_bottomBar = new BottomNavigationView(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            });

            SetupBottomMenu();
            SetupViewPager();

            _layout.AddView(content);
            SetView(_layout);
            SetPositiveButton(Context.Resources.GetString(Android.Resource.String.Ok), (sender, args) => OnSave());
            // Cancel has no handler, so it only closes the dialog.
            SetNegativeButton(Context.Resources.GetString(Android.Resource.String.Cancel), (Android.Content.IDialogInterfaceOnClickListener)null);
        }

        public override AndroidX.AppCompat.App.AlertDialog Show()
        {
            var dateTimeDialog = base.Show();
            // The wrapper can resize the window only from here on, since the dialog is created by
            // base.Show.
            _layout.Dialog = dateTimeDialog;
            return dateTimeDialog;
        }

        private void SetupBottomMenu()
        {
            _bottomBar.SetBackgroundResource(Resource.Color.form_checkpoint_button_background_palette);
            // Item ids 0 and 1 equal the page positions used in OnNavigationItemSelected and
            // OnPageSelected; the titles are null, so only the icons show.
            var calendarItem = _bottomBar.Menu.Add(0, 0, 0, (Java.Lang.ICharSequence)null);
            calendarItem.SetIcon(Resource.Drawable.calendar);

            var clockItem = _bottomBar.Menu.Add(0, 1, 0, (Java.Lang.ICharSequence)null);
            clockItem.SetIcon(Resource.Drawable.clock);

            _bottomBar.ItemIconTintList = new Android.Content.Res.ColorStateList(
                States,
                Colors
            );
            _bottomBar.ItemTextColor = new Android.Content.Res.ColorStateList(
                States,
                Colors
            );
            _bottomBar.SetOnNavigationItemSelectedListener(this);
        }

        private void SetupViewPager()
        {
            _dateTimeAdapter = new DateTimeViewPagerAdapter(new WeakReference<IOnDateTimeSetListener>(this))
            {
                DateTime = DateTime
            };
            _dateTimeViewPager.AddOnPageChangeListener(this);
            _dateTimeViewPager.Adapter = _dateTimeAdapter;
            _dateTimeViewPager.Adapter.NotifyDataSetChanged();
        }

        public bool OnNavigationItemSelected(IMenuItem item)
        {
            // The item id is the page index; returning true marks the item as selected.
            _dateTimeViewPager.SetCurrentItem(item.ItemId, true);
            _dateTimeViewPager.Adapter.NotifyDataSetChanged();
            return true;
        }

        /// <summary>
        /// Only stores the value; nothing reaches the outside listener until OK is pressed.
        /// </summary>
        public void OnDateTimeSet(DateTime dateTime)
        {
            DateTime = dateTime;
        }

        private void OnSave()
        {
            // UpdateDateTime runs before DateTime is read, so anything the adapter reports from it
            // through OnDateTimeSet is included.
            _dateTimeAdapter.UpdateDateTime();
            _listener?.TryGetTarget()?.OnDateTimeSet(DateTime);
        }

        public void OnPageScrollStateChanged(int state)
        {
            
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
            
        }

        public void OnPageSelected(int position)
        {
            _dateTimeAdapter.UpdateDateTime();
            // The listener is detached while the selection is set, so the bar change doesn't call
            // OnNavigationItemSelected and set the page again.
            _bottomBar.SetOnNavigationItemSelectedListener(null);
            _bottomBar.SelectedItemId = position;
            _bottomBar.SetOnNavigationItemSelectedListener(this);
        }
    }

    /// <summary>
    /// Scroll container that records the dialog it sits in, so that measuring can resize the
    /// window.
    /// </summary>
    class DateTimeWrapper : ScrollView
    {
        public DateTimeWrapper(Context context) : base(context) { }

        public Android.App.Dialog Dialog { get; set; }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Each child is measured without limits and the widest width is kept; one child 300
            // wide makes the width spec exactly 300.
            int maxHeight = 0;
            int maxWidth = 0;
            for (int i = 0; i < ChildCount; ++i)
            {
                View child = GetChildAt(i);
                child.Measure(MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified),
                              MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));

                int height = child.MeasuredHeight;
                if (height > maxHeight) maxHeight = height;
                int width = child.MeasuredWidth;
                if (width > maxWidth) maxWidth = width;
            }

            if (maxWidth != 0)
            {
                widthMeasureSpec = MeasureSpec.MakeMeasureSpec(maxWidth, MeasureSpecMode.Exactly);
            }

            // The window width is set from the size held in the measure spec, plus
            // an extra margin. This runs on every measure pass.
            Dialog?.Window?.SetLayout(MeasureSpec.GetSize(widthMeasureSpec) + ScreenHelper.PxToDp(125), ViewGroup.LayoutParams.WrapContent);
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }
    }

    class DateTimeViewPager : ViewPager
    {
        public DateTimeViewPager(Context context) : base(context)
        {
        }

        public DateTimeViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // The pager takes the size of its largest page: pages of 300x400 and 280x350 give
            // exactly 300x400. When a maximum stays 0, that spec is left as passed.
            int maxHeight = 0;
            int maxWidth = 0;
            for (int i = 0; i < ChildCount; ++i)
            {
                View child = GetChildAt(i);
                child.Measure(MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified),
                              MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));

                int height = child.MeasuredHeight;
                if (height > maxHeight) maxHeight = height;
                int width = child.MeasuredWidth;
                if (width > maxWidth) maxWidth = width;
            }

            if (maxHeight != 0)
            {
                heightMeasureSpec = MeasureSpec.MakeMeasureSpec(maxHeight, MeasureSpecMode.Exactly);
            }
            if (maxWidth != 0)
            {
                widthMeasureSpec = MeasureSpec.MakeMeasureSpec(maxWidth, MeasureSpecMode.Exactly);
            }

            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }
    }
}
