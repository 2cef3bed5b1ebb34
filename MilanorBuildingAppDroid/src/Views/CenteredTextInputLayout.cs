/*
 * Text input layout that always builds through a theme wrapper with the TextInputLayout style, so
 * the style applies whatever theme the caller's context carries. It can also switch its hint to
 * red to show an error.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Milanor.Building.App.Droid.Extensions;
using Google.Android.Material.TextField;
using Android.Content.Res;

namespace Milanor.Building.App.Droid.Views
{
    public class CenteredTextInputLayout : TextInputLayout
    {
        public CenteredTextInputLayout(Context context)
            : base(new ContextThemeWrapper(context, Resource.Style.TextInputLayout))
        {
        }

        public CenteredTextInputLayout(Context context, IAttributeSet attrs)
            : base(new ContextThemeWrapper(context, Resource.Style.TextInputLayout), attrs)
        {
        }

        public CenteredTextInputLayout(Context context, IAttributeSet attrs, int defStyleAttr)
         : base(new ContextThemeWrapper(context, Resource.Style.TextInputLayout), attrs, defStyleAttr)
        {
        }
        public void ErrorType()
        {
            DefaultHintTextColor = ColorStateList.ValueOf(Color.Red);
            // Asks for a new layout pass so the changed hint color is shown.
            this.RequestLayout();
        }
    }
}
