/*
 * Provides an inflated stepper control: the plus and minus buttons change Count within the
 * optional MinValue and MaxValue, and a tap on the label or the row submits the current value.
 * Events go to a weakly held IStepperButtonHandler, with OnValueChanged after each step and
 * OnValueSubmitted on submit. RepeatLongClickListener lets a held plus or minus button repeat its
 * click every 100 ms until the touch ends or is cancelled.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Views
{
    public class StepperButton : FrameLayout, View.IOnClickListener
    {
        private TextView _labelButton;
        private View _plusButton;
        private View _minButton;
        private View _layout;

        /// <summary>
        /// Weak, so the control does not keep its handler alive. A null reference or a collected
        /// target drops the event silently.
        /// </summary>
        public WeakReference<Milanor.Building.App.Droid.Interfaces.IStepperButtonHandler> StepperButtonHandler { get; set; }
 
        private int _count;
        private int? _minValue;
        private int? _maxValue;
        
        /// <summary>
        /// Out-of-range values are dropped, not clamped. With MaxValue 10 and Count 10, Count++
        /// tries 11 and Count stays 10. With no bounds set, any int is accepted.
        /// </summary>
        public int Count
        {
            get => _count;
            set
            {
                if ((!MaxValue.HasValue || MaxValue.Value >= value) && (!MinValue.HasValue || MinValue.Value <= value))
                {
                    _count = value;
                }
            }
        }
        
        /// <summary>
        /// Raising the minimum pulls Count up to it through Count's setter, so that raise is
        /// dropped if it would go past MaxValue.
        /// </summary>
        public int? MinValue
        {
            get => _minValue;
            set
            {
                _minValue = value;

                if (value.HasValue && (Count < value))
                {
                    Count = value.Value;
                }
            }
        }

        /// <summary>
        /// Lowering the maximum pulls Count down the same way, and that lowering is dropped if it
        /// would go below MinValue.
        /// </summary>
        public int? MaxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                
                if (value.HasValue && (Count > value))
                {
                    Count = value.Value;
                }
            }
        }

        public string Text
        {
            get => _labelButton.Text;
            set => _labelButton.Text = value;
        }

        public StepperButton(Context context) : base(context)
        {
            Initialize();
        }

        public StepperButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Inflates stepper_button with this view as the root, so the FindViewById calls below
            // search inside it.
            Inflate(Context, Resource.Layout.stepper_button, this);

            _layout = FindViewById(Resource.Id.stepper_button_row);
            _labelButton = FindViewById<TextView>(Resource.Id.label_button);
            _plusButton = FindViewById(Resource.Id.stepper_button_plus);
            _minButton = FindViewById(Resource.Id.stepper_button_minimize);
            
            _labelButton.Enabled = false;
            _layout.SetOnClickListener(this);
            _plusButton.SetOnClickListener(this);
            _minButton.SetOnClickListener(this);

            // Sets a 100 ms repeat interval. The listener's constructor has already registered it
            // for long clicks and touches on the button.
            _plusButton.SetOnLongClickListener(new RepeatLongClickListener(_plusButton, this, 100));
            _minButton.SetOnLongClickListener(new RepeatLongClickListener(_minButton, this, 100));
        }

        /// <summary>
        /// Label taps are routed to this view's OnClick, where they are reported as submissions.
        /// </summary>
        public override void SetOnClickListener(IOnClickListener l)
        {
            _labelButton.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            if (v == _labelButton || v == _layout)
            {
                StepperButtonHandler?.TryGetTarget()?.OnValueSubmitted(_count);
            }
            else
            {
                // OnValueChanged fires after every step tap, even when a bound rejected the
                // change, and then it carries the unchanged count.
                if (v == _plusButton)
                {
                    Count++;
                }
                else if (v == _minButton)
                {
                    Count--;
                }
                
                StepperButtonHandler?.TryGetTarget()?.OnValueChanged(_count);
            }
        }
    }

    public class RepeatLongClickListener : Java.Lang.Object, View.IOnTouchListener, View.IOnLongClickListener
    {
        /// <summary>
        /// Tags the repeat messages so that OnTouch can remove every pending one.
        /// </summary>
        private const int What = 264776257;
        private readonly View.IOnClickListener _onLongClickListener;
        private readonly Android.OS.Handler _handler;
        private readonly int _delay;

        /// <summary>
        /// Registers itself for long clicks and touches on the view. The Handler attaches to the
        /// looper of the thread that constructs the listener.
        /// </summary>
        public RepeatLongClickListener(View view, View.IOnClickListener onLongClickListener, int delay = 750)
        {
            _onLongClickListener = onLongClickListener;
            _delay = delay;
            _handler = new Android.OS.Handler();

            view.SetOnLongClickListener(this);
            view.SetOnTouchListener(this);
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            // Up or Cancel stops the repeat; the return value of false leaves normal click and
            // long-click handling intact.
            if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel) 
                _handler.RemoveMessages(What);

            return false;
        }

        /// <summary>
        /// The first Repeat is posted with no delay. Each run fires the click once and then
        /// schedules itself again after _delay ms, tagged with What. With a delay of 100, holding
        /// the button gives about ten steps per second. Returning true consumes the long click, so
        /// no ordinary click follows the release.
        /// </summary>
        public bool OnLongClick(View v)
        {
            void Repeat()
            {
                _onLongClickListener.OnClick(v);
                
                var message = Android.OS.Message.Obtain(_handler, Repeat);

                message.What = What;
                
                _handler.SendMessageDelayed(message, _delay);
            }

            _handler.Post(Repeat);

            return true;
        }
    }
}
