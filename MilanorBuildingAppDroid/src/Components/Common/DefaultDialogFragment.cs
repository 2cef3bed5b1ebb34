using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using Milanor.Building.Common.Translations;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace Milanor.Building.App.Droid.Components.Common
{
    /// <summary>
    /// Fragment shown either as an alert with a title and up to three buttons, or, when an
    /// activity puts it into a container, inline as a plain page without the buttons.
    /// </summary>
    public abstract class DefaultDialogFragment : DialogFragment, IDialogInterfaceOnShowListener, View.IOnClickListener
    {
        private string _title;

        /// <summary>
        /// A null text leaves that button out.
        /// </summary>
        public virtual string PositiveText => Localization.OK;

        public virtual string NeutralText => null;

        public virtual string NegativeText => Localization.Cancel;

        /// <summary>
        /// The content of the dialog or of the inline page.
        /// </summary>
        public abstract View GetView(LayoutInflater inflater, ViewGroup container = null);

        public DefaultDialogFragment SetTitle(string title)
        {
            _title = title;
            if (Dialog is AlertDialog alertDialog)
                alertDialog.SetTitle(title);
            return this;
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var builder = new AlertDialog.Builder(Context)
                .SetTitle(_title)
                .SetView(GetView(Activity.LayoutInflater));

            // Null listeners keep the alert from closing on a click; the buttons get their real
            // listeners in OnShow, so a subclass decides when to dismiss.
            if (PositiveText != null)
                builder.SetPositiveButton(PositiveText, (IDialogInterfaceOnClickListener)null);
            if (NeutralText != null)
                builder.SetNeutralButton(NeutralText, (IDialogInterfaceOnClickListener)null);
            if (NegativeText != null)
                builder.SetNegativeButton(NegativeText, (IDialogInterfaceOnClickListener)null);

            var dialog = builder.Create();
            dialog.SetOnShowListener(this);

            return dialog;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // As a dialog the content comes from OnCreateDialog.
            return ShowsDialog ? base.OnCreateView(inflater, container, savedInstanceState) : GetView(inflater, container);
        }

        public void OnShow(IDialogInterface dialog)
        {
            var alertDialog = (AlertDialog)dialog;
            alertDialog.GetButton(DialogInterface.ButtonPositive)?.SetOnClickListener(this);
            alertDialog.GetButton(DialogInterface.ButtonNeutral)?.SetOnClickListener(this);
            alertDialog.GetButton(DialogInterface.ButtonNegative)?.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            var alertDialog = (AlertDialog)Dialog;
            if (v == alertDialog.GetButton(DialogInterface.ButtonPositive))
                OnPositiveClicked();
            else if (v == alertDialog.GetButton(DialogInterface.ButtonNeutral))
                OnNeutralClicked();
            else if (v == alertDialog.GetButton(DialogInterface.ButtonNegative))
                OnNegativeClicked();
        }

        public virtual void OnPositiveClicked()
        {
            Dismiss();
        }

        public virtual void OnNeutralClicked()
        {
            Dismiss();
        }

        public virtual void OnNegativeClicked()
        {
            Dismiss();
        }
    }
}
