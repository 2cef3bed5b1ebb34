/*
 * Runs a two-page pager with a date spinner on page 0 and a time picker on page 1, both seeded
 * from the DateTime property and writing edits back into it. Each picker reports changes through
 * this adapter's callbacks. These rebuild DateTime from the changed part plus the kept part and
 * pass the result to the weakly held listener. UpdateDateTime pushes the pickers' current values
 * through the same callbacks. A picker exists only once its page is built, so DateTime must be set
 * before then to seed it.
 */
using Android.Views;
using Java.Lang;
using System.Globalization;
using AndroidX.ViewPager.Widget;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using System;
using Milanor.Building.Common.Extensions;
using DatePicker = Android.Widget.DatePicker;

namespace Milanor.Building.App.Droid.Views
{
    class DateTimeViewPagerAdapter : PagerAdapter, DatePicker.IOnDateChangedListener, TimePicker.IOnTimeChangedListener
    {
        /// <summary>
        /// Held weakly so the adapter does not keep the listener alive; once it is collected,
        /// changes still update DateTime but nothing is notified.
        /// </summary>
        private readonly WeakReference<IOnDateTimeSetListener> _listener;
        public DateTime DateTime { get; set; } = DateTime.Now;

        /// <summary>
        /// Assigned each time its page is built and replaced when the page is rebuilt; null until
        /// then, which UpdateDateTime checks.
        /// </summary>
        private DatePicker _datePicker;
        private TimePicker _timePicker;

        public DateTimeViewPagerAdapter(WeakReference<IOnDateTimeSetListener> listener = null)
        {
            _listener = listener;
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            View itemView;
            if (position == 0)
            {
                // The date picker is wrapped in a frame so it can be centered in the page by
                // gravity.
                itemView = new FrameLayout(container.Context)
                {
                    LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent,
                        ViewGroup.LayoutParams.WrapContent)
                };

                _datePicker = new DatePicker(container.Context);
                var datePickerParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
                    ViewGroup.LayoutParams.WrapContent);
                datePickerParams.Gravity = GravityFlags.Center;
                _datePicker.LayoutParameters = datePickerParams;
                _datePicker.SpinnersShown = true;
                _datePicker.CalendarViewShown = false;

                // Android months run 0 to 11 while DateTime months run 1 to 12, so month 3 is
                // passed as 2; OnDateChanged adds the 1 back.
                _datePicker.Init(DateTime.Year, DateTime.Month - 1, DateTime.Day, this);

                (itemView as ViewGroup)?.AddView(_datePicker);
            }
            else if (position == 1)
            {
                _timePicker = new TimePicker(container.Context);
                _timePicker.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent,
                    ViewGroup.LayoutParams.WrapContent);
                // A culture with no AM designator is taken to use 24-hour time, and a null format
                // info also gives the 24-hour view.
                _timePicker.SetIs24HourView(string.IsNullOrEmpty(DateTimeFormatInfo.CurrentInfo?.AMDesignator) ? Java.Lang.Boolean.True : Java.Lang.Boolean.False);

                // Seeded before the listener is attached, so these calls do not reach
                // OnTimeChanged.
                SetHour(_timePicker, DateTime.Hour);
                SetMinute(_timePicker, DateTime.Minute);

                _timePicker.SetOnTimeChangedListener(this);

                itemView = _timePicker;
            }
            else
            {
                // Only positions 0 and 1 exist, matching Count.
                throw new Java.Lang.Exception($"Unknown view type at position {position} in DateTimeViewPager");
            }

            container.AddView(itemView);

            return itemView;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            // Assumes the container is a ViewPager; JavaCast fails otherwise.
            var viewPager = container.JavaCast<ViewPager>();
            viewPager.RemoveView(@object as View);
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => view == @object;

        /// <summary>
        /// Reporting every page as changed makes the pager destroy and rebuild both pickers on each
        /// data-set change, reseeding them from DateTime.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object @object) => PositionNone;

        public override int Count => 2;

        /// <summary>
        /// Keeps the current hour, minute and second and swaps in the picked date; for example,
        /// monthOfYear 0 yields January.
        /// </summary>
        public void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            var hour = DateTime.Hour;
            var minute = DateTime.Minute;
            var second = DateTime.Second;
            DateTime = new DateTime(year, monthOfYear + 1, dayOfMonth,
                hour, minute, second);
            _listener?.TryGetTarget()?.OnDateTimeSet(DateTime);
        }

        /// <summary>
        /// Keeps the current date and swaps in the picked time, with seconds reset to zero.
        /// </summary>
        public void OnTimeChanged(TimePicker view, int hourOfDay, int minute)
        {
            var year = DateTime.Year;
            var month = DateTime.Month;
            var day = DateTime.Day;
            DateTime = new DateTime(year, month, day,
                hourOfDay, minute, 0);
            _listener?.TryGetTarget()?.OnDateTimeSet(DateTime);
        }

        /// <summary>
        /// The Hour and Minute properties exist from API 23 (M); older versions use CurrentHour and
        /// CurrentMinute, which are boxed Java Integers unwrapped here.
        /// </summary>
        static int GetHour(TimePicker timePicker)
        {
            return Build.VERSION.SdkInt >= BuildVersionCodes.M
                           ? timePicker.Hour
                           : ((Number) timePicker.CurrentHour).IntValue();
        }

        static void SetHour(TimePicker timePicker, int hour)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                timePicker.Hour = hour;
            else
                timePicker.CurrentHour = Integer.ValueOf(hour);
        }

        static int GetMinute(TimePicker timePicker)
        {
            return Build.VERSION.SdkInt >= BuildVersionCodes.M
                       ? timePicker.Minute
                       : ((Number) timePicker.CurrentMinute).IntValue();
        }

        static void SetMinute(TimePicker timePicker, int minute)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                timePicker.Minute = minute;
            else
                timePicker.CurrentMinute = Integer.ValueOf(minute);
        }

        /// <summary>
        /// Applies the date first and then the time, so DateTime ends with both pickers' values and
        /// zero seconds. The listener may be told twice, once per built picker, and nothing happens
        /// before any page is built.
        /// </summary>
        public void UpdateDateTime()
        {
            if (_datePicker != null)
            {
                OnDateChanged(_datePicker, _datePicker.Year, _datePicker.Month, _datePicker.DayOfMonth);
            }

            if (_timePicker != null)
            {
                OnTimeChanged(_timePicker, DateTimeViewPagerAdapter.GetHour(_timePicker), DateTimeViewPagerAdapter.GetMinute(_timePicker));
            }
        }
    }
}
