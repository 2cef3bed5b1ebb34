/*
 * A frame layout that measures itself square: both dimensions are measured with the height spec,
 * so its width follows its height. Example: an exact height spec of 120 px yields a 120 px width
 * too, whatever width the parent offers.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Enums;
using Milanor.Building.App.Droid.Extensions;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    public class ContactPictureView : FrameLayout
    {
        public ContactPictureView(Context context) : base(context)
        {
        }

        public ContactPictureView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ContactPictureView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(heightMeasureSpec, heightMeasureSpec);
        }
    }
}
