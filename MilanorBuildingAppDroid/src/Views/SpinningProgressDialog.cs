/*
 * Shows a dialog holding only an indeterminate spinner on a panelBackground window. Because it is
 * not cancelable, back presses and outside taps leave it open, so it must be dismissed from code.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Widget;

namespace Milanor.Building.App.Droid.Views
{
    public class SpinningProgressDialog : Dialog
    {
        public SpinningProgressDialog(Context context) : base(context, Resource.Style.TransparentDialogTheme)
        {
            Initialize();
        }

        private void Initialize()
        {
            Window.SetBackgroundDrawableResource(Resource.Color.panelBackground);
            SetContentView(new ProgressBar(Context)
            {
                Indeterminate = true
            });
            
            SetCancelable(false);
        }
    }
}
