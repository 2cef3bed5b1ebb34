/*
 * A dialog that edits an existing contact function of a structure, or creates a new one for a
 * contact, then saves or deletes it through a view model. New stores the title and ids in the
 * fragment arguments, and OnCreate reads them back before loading. The handler is kept only on the
 * instance, not in the arguments. A structure contact id selects edit mode and labels the neutral
 * button Delete; otherwise a contact id starts a new function. Once loading finishes, the view
 * model's validation rules are bound to the view's rows, and the view gets the contact and
 * structure data.
 */
using Android.Content;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.App;
using Android.OS;
using Android.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using Milanor.Building.App.Model.Table;
using System;
using Milanor.Building.App.Model;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    public class ContactFunctionDialog : DefaultDialogFragment
    {
        int? _structureContactId;
        int? _contactId;
        int? _structureId;

        private EditContactFunctionViewModel ViewModel { get; set; }

        public WeakReference<IContactFunctionHandler> Handler { get; private set; }

        ContactFunctionView _view;

        const string TitleParam = "TitleParam";
        const string StructureContactIdParam = "StructureContactIdParam";
        const string ContactIdParam = "ContactIdParam";
        const string StructureIdParam = "StructureIdParam";

        /// <summary>
        /// Each id is written with PutNullableInt and read back with GetNullableInt, so an id left
        /// out here is null again in OnCreate.
        /// </summary>
        public static ContactFunctionDialog New(string title, int? structureContactId = null, int? contactId = null, int? structureId = null, WeakReference<IContactFunctionHandler> handler = null)
        {
            var args = new Bundle();
            args.PutString(TitleParam, title);
            args.PutNullableInt(StructureContactIdParam, structureContactId);
            args.PutNullableInt(ContactIdParam, contactId);
            args.PutNullableInt(StructureIdParam, structureId);

            return new ContactFunctionDialog
            {
                Arguments = args,
                Handler = handler,
            };
        }

        public override string PositiveText => Localization.Save;
        /// <summary>
        /// The neutral text is non-null only in edit mode. A new function has nothing to delete
        /// yet.
        /// </summary>
        public override string NeutralText => _structureContactId.HasValue ? Localization.Delete : null;
        public override string NegativeText => Localization.Cancel;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _structureContactId = Arguments.GetNullableInt(StructureContactIdParam);
            _contactId = Arguments.GetNullableInt(ContactIdParam);
            _structureId = Arguments.GetNullableInt(StructureIdParam);

            SetTitle(Arguments.GetString(TitleParam));

            // LoadData is async void and is not awaited, so OnCreate returns before loading ends.
            // LoadView later relies on _view, which is set in GetView.
            LoadData();
        }

        public override View GetView(LayoutInflater inflater, ViewGroup container = null)
        {
            return _view = new ContactFunctionView(Context);
        }

        async void LoadData()
        {
            try
            {
                // The view model is resolved only once and is reused if LoadData runs again.
                if (ViewModel == null)
                    ViewModel = IocConfig.Resolve<EditContactFunctionViewModel>();

                // Edit mode takes precedence: when a structure contact id is present, the contact
                // and structure ids are ignored. When neither id is set, nothing is loaded, but
                // LoadView still runs with the resolved view model.
                if (_structureContactId.HasValue)
                    await ViewModel.EditFunction(_structureContactId.Value);
                else if (_contactId.HasValue)
                    await ViewModel.CreateNewForContact(_contactId.Value, _structureId);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
                // After a load failure the dialog is dismissed and LoadView is skipped.
                Dismiss();
                return;
            }

            LoadView();
        }

        void LoadView()
        {
            if (ViewModel != null)
            {
                // The title rule shows its errors on the title row.
                ViewModel.ValidationRules.Get(ValidationRuleType.StructureContactTitle.ToString()).BindToView(_view.TitleView);
                // Type errors are shown on the type row. Date errors are shown on the To row, not
                // the From row.
                ViewModel.ValidationRules.Get(ValidationRuleType.StructureContactType.ToString()).BindToView(_view.TypeView);
                ViewModel.ValidationRules.Get(ValidationRuleType.Dates.ToString()).BindToView(_view.ToView);
                // Setting StructureContact fills the type, title and date rows. SetStructure then
                // fills the building dropdown and the location selector, with building selection
                // enabled.
                _view.StructureContact = ViewModel.StructureContact;
                _view.SetStructure(ViewModel.Structure, ViewModel.RootStructure.StructureId, ViewModel.RootStructure.Label, ViewModel.GetAllowedStructureTypesForLocation(), true, ViewModel.Buildings);
            }
        }

        public override async void OnPositiveClicked()
        {
            try
            {
                // When validation fails, the dialog stays open and nothing is saved.
                if (ViewModel.Validate(true).IsValid)
                {
                    await ViewModel.Save();
                    // The handler is told only after a successful save. If an exception is thrown,
                    // the dialog closes without notifying it.
                    Handler?.TryGetTarget()?.OnFunctionUpdated();
                    Dismiss();
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
                Dismiss();
            }
        }

        public override void OnNeutralClicked()
        {
            new AlertDialog.Builder(Context)
                .SetTitle(string.Format(Localization.DeleteItem, Localization.Function))
                .SetMessage(Localization.AreYouSure)
                .SetPositiveButton(Localization.Yes, (sender, args) => this.ConfirmDelete())
                .SetNegativeButton(Localization.No, (sender, args) => { })
                .Show();
        }

        async void ConfirmDelete()
        {
            try
            {
                // The contact is marked deleted before Delete runs. The handler is notified and
                // the dialog closed even if deleting threw.
                ViewModel.StructureContact.IsDeleted = true;
                await ViewModel.Delete();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }

            Handler?.TryGetTarget()?.OnFunctionUpdated();
            Dismiss();
        }
    }
}
