/*
 * Shared Back and close handling for the inspection screens. Back with no page on the fragment
 * back stack opens a three-option dialog, and the user's choice comes back through
 * OnOptionSelected. Back with pages stacked first lets those pages validate, pops one if they
 * agree, and then calls ReloadToolbar. A subclass plugs in through ReloadToolbar and the three
 * abstract members: it supplies the cancel and finish work and shows or hides its own Finish
 * button. The open dialog is kept in a field so the selection callback can dismiss it.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using AndroidX.AppCompat.App;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Translations;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace Milanor.Building.App.Droid.Components.Inspections
{
    /// <summary>
    /// Base of the single-page inspection screens (intake, checklist, meters): Back on the page
    /// itself asks whether to finish, continue later or cancel the inspection, and the Finish
    /// button is hidden while an evaluation page is on top.
    /// </summary>
    public abstract class AInspectionActivity : AppCompatActivity, IInspectionActivity, IOptionHandler<InspectionOptionType>
    {
        /// <summary>
        /// Set each time the close dialog opens and dismissed in OnOptionSelected before the choice
        /// is acted on. It stays null until Back is first pressed on the root page, hence the
        /// null-conditional dismiss.
        /// </summary>
        AlertDialog _closeInspectionAlertDialog;

        /// <summary>
        /// Called only after the user confirms with Yes in the second dialog of OnOptionSelected.
        /// </summary>
        internal abstract void CancelInspection();

        internal abstract void FinishInspection();

        /// <summary>
        /// True when no page is stacked or the page on top is not an evaluation page.
        /// </summary>
        internal abstract void ReloadFinishInspectionButton(bool isVisible);

        /// <summary>
        /// async void: base.OnBackPressed may run after the validation awaits.
        /// </summary>
        public override async void OnBackPressed()
        {
            // With no fragment pages stacked, Back would leave the screen, so the user is asked
            // what should happen to the inspection instead.
            if (SupportFragmentManager.BackStackEntryCount <= 0)
            {
                _closeInspectionAlertDialog = new MultiOptionDialog<InspectionOptionType>(this)
                {
                    Handler = new WeakReference<IOptionHandler<InspectionOptionType>>(this),
                    Options = new List<Option<InspectionOptionType>>()
                    {
                        new Option<InspectionOptionType>()
                        {
                            Value = InspectionOptionType.FinishInspection,
                            Title = Localization.FinishInspectionOption,
                            Description = Localization.FinishInspectionActionDescription,
                            IconId = Resource.Drawable.ic_close
                        },
                        new Option<InspectionOptionType>()
                        {
                            Value = InspectionOptionType.ContinueInspection,
                            Title = Localization.ContinueInspectionOption,
                            Description = Localization.ContinueInspectionDescription,
                            IconId = Resource.Drawable.ic_done
                        },
                        new Option<InspectionOptionType>()
                        {
                            Value = InspectionOptionType.CancelInspection,
                            Title = Localization.CancelInspectionOption,
                            Description = Localization.CancelInspectionActionDescription,
                            IconId = Resource.Drawable.ic_delete
                        }
                    }
                }
                .SetTitle(Localization.CloseInspectionAlert)
                .SetQuestion(Localization.GenericPopoverQuestion)
                .Show();
            }
            else
            {
                // A page on the back stack may hold unsaved input and can keep itself open.
                if (await this.ValidateFragments())
                    base.OnBackPressed();

                // Runs whether or not validation allowed the pop, so the Finish button is
                // reconsidered after every Back on a stacked page.
                ReloadToolbar();
            }
        }

        public void ReloadToolbar()
        {
            // Starts true so an empty back stack shows the Finish button.
            bool isOnRootFragment = true;
            if (SupportFragmentManager.BackStackEntryCount > 0)
            {
                // Back stack entries are named with the tag of their fragment.
                var topFragment = SupportFragmentManager
                    .FindFragmentByTag(SupportFragmentManager.GetBackStackEntryAt(SupportFragmentManager.BackStackEntryCount - 1).Name);

                // Any other page keeps the button visible. So does a tag that finds no fragment,
                // because null is not an AEvaluationFragment.
                isOnRootFragment = !(topFragment is Evaluation.AEvaluationFragment);
            }
            ReloadFinishInspectionButton(isOnRootFragment);
        }

        public void OnOptionSelected(InspectionOptionType value)
        {
            // Closed first so the dialog does not stay up behind the confirmation dialog or a
            // closing screen.
            _closeInspectionAlertDialog?.Dismiss();
            switch (value)
            {
                case InspectionOptionType.CancelInspection:
                    // Cancelling needs a second confirmation. No only closes this dialog and
                    // leaves the inspection open.
                    new AlertDialog.Builder(this).SetTitle(Localization.CancelInspectionOption)
                        .SetMessage(Localization.CancelInspectionActionDescription + "\n" + Localization.AreYouSure)
                        .SetPositiveButton(Localization.Yes, (sender, args) => CancelInspection())
                        .SetNegativeButton(Localization.No, (IDialogInterfaceOnClickListener)null)
                        .Show();
                    break;
                case InspectionOptionType.ContinueInspection:
                    // The inspection stays in progress and can be continued later.
                    Finish();
                    break;
                case InspectionOptionType.FinishInspection:
                    // The subclass decides what finishing means; ChecklistInspectionActivity opens
                    // the summary screen.
                    FinishInspection();
                    break;
            }
        }
    }
}
