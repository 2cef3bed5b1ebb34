/*
 * Shrinks the font one pixel at a time until the wrapped text fits the height left inside the
 * padding. Every measure pass restores the size read at construction, counts lines by breaking the
 * text at the available width, and multiplies that count by the line height.
 */
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Widget;

namespace Milanor.Building.App.Droid.Views
{
    public class AutoSizeTextView : TextView
    {
        /// <summary>
        /// Size in pixels read once at construction; each fit starts from it, so the text can grow
        /// back when the view gets more room.
        /// </summary>
        private float _defaultTextSize;

        public AutoSizeTextView(Context context) : base(context)
        {
            Initialize();
        }

        public AutoSizeTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public AutoSizeTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        private void Initialize()
        {
            _defaultTextSize = TextSize;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            CalculateTextSize();
        }

        private void CalculateTextSize()
        {
            SetTextSize(ComplexUnitType.Px, _defaultTextSize);
            var availableWidth = (float)MeasuredWidth - (PaddingLeft + PaddingRight);
            var availableHeight = MeasuredHeight - (PaddingTop + PaddingBottom);
            
            // A pass with no usable width or height keeps the restored starting size.
            if (availableWidth < 1 || availableHeight < 1) return;

            var lineCount = GetLineCount(availableWidth, Text);
            var height = GetHeight(lineCount);

            // Example: available height 50, line height 20 and 3 lines give 60, so the size drops
            // by 1 px and the lines are recounted until the height is 50 or less.
            while (height > availableHeight) 
            {
                var textSize = TextSize;

                SetTextSize(ComplexUnitType.Px, textSize - 1);
                height = GetHeight(GetLineCount(availableWidth, Text));
            }
        }

        private float GetHeight(int lineCount)
        {
            // Example: 3 lines with line height 20 gives 3*20 = 60 px.
            // Empty text has 0 lines and 0 height.
            return lineCount * LineHeight;
        }

        private int GetLineCount(float maxWidth, string text)
        {
            var i = 0;
            var count = 0;
            var paint = Paint;
            
            while (i < text.Length) 
            {
                var fitted = paint.BreakText(text, i, text.Length, true, maxWidth, null);
                // If no character fits, the index still moves by one so the loop ends; 25
                // characters at 10 per line break as 10, 10, 5 and give a count of 3.
                i += fitted > 0 ? fitted : 1;
                count++;
            }

            return count;
        }
    }
}
