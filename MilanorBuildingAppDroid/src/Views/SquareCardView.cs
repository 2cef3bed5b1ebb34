/*
 * Measures a card as a square: the width constraint is also passed as the height constraint, so
 * the height follows the width.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.CardView.Widget;

namespace Milanor.Building.App.Droid.Views
{
    public class SquareCardView : CardView
    {
        public SquareCardView(Context context) : base(context)
        {
        }

        public SquareCardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SquareCardView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // For example, an exact width of 300 px also becomes an exact 300 px height spec.
            base.OnMeasure(widthMeasureSpec, widthMeasureSpec);
        }
    }
}
