/*
 * Declares a View subclass that can only be built with an attribute set. It can be inflated from
 * layout XML but cannot be created from code with a context alone.
 */
using Android.Content;
using Android.Util;
using Android.Views;

namespace Milanor.Building.App.Droid.Views
{
    public class ImageEditView : View
    {
        public ImageEditView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public ImageEditView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {

        }
    }
}
