/*
 * Shows one building meter's fields for viewing or editing. It appears as an alert dialog with
 * Save and Delete buttons, or, when an inspection id is given, as a plain embedded view. New
 * stores the ids in the arguments, and OnCreate reads them and starts an async view-model load
 * while the view is built separately. LoadView runs from both paths and fills the fields only once
 * both the data and the layout exist. Fields start disabled and are enabled according to the view
 * model's editability flags. Edits are written back and saved when the view is destroyed, unless
 * the meter was deleted, and the weak handler is then told the meter was updated.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Rules;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Meters
{
    public class MeterEditDialog : DialogFragment, View.IOnClickListener, IDialogInterfaceOnShowListener
    {
        /// <summary>
        /// Created in GetView. LoadView treats a non-null _layout as the sign that all of these
        /// fields exist.
        /// </summary>
        private LabelEditText _labelInput;
        private LabelEditText _refInput;
        private LabelEditText _eanInput;
        private LabelEditText _providerInput;
        private LabelEditText _commentInput;
        private Structures.StructureSelectorView _locationSelector;
        private Structures.StructureSelectorView _privateUnitSelector;
        private Divider _meterReadingDivider;
        private MeterReadingView _meterReadingView;

        /// <summary>
        /// Keys into the fragment's arguments bundle.
        /// </summary>
        private const string MeterIdParam = "MeterIdParam";
        private const string InspectionIdParam = "InspectionIdParam";

        /// <summary>
        /// Read back from Arguments in OnCreate rather than passed to a constructor.
        /// </summary>
        private int _meterId;
        private int? _inspectionId;

        /// <summary>
        /// Vertical layout holding every field. It doubles as the readiness check in LoadView.
        /// </summary>
        private ViewGroup _layout;
        private EditBuildingMeterViewModel _viewModel;

        /// <summary>
        /// Held weakly. OnDestroyView sends it the meter id.
        /// </summary>
        public WeakReference<IMeterHandler> Handler { get; set; }

        public int Padding => Context.Resources.GetDimensionPixelSize(Resource.Dimension.SpaceMedium);

        /// <summary>
        /// Puts the ids into the arguments bundle, using the nullable-int extension for the
        /// inspection id. The handler is set directly on the instance.
        /// </summary>
        public static MeterEditDialog New(int meterId, int? inspectionId, WeakReference<IMeterHandler> handler)
        {
            var args = new Bundle();
            args.PutInt(MeterIdParam, meterId);
            args.PutNullableInt(InspectionIdParam, inspectionId);

            var dialog = new MeterEditDialog
            {
                Arguments = args,
                Handler = handler
            };

            return dialog;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _meterId = Arguments.GetInt(MeterIdParam);
            _inspectionId = Arguments.GetNullableInt(InspectionIdParam);
            // With an inspection, the fragment is not shown as a dialog, so OnCreateView builds
            // the form itself and OnCreateDialog is not used.
            if (_inspectionId.HasValue)
                ShowsDialog = false;

            // Fire-and-forget async load. It may finish before or after the form is built, which
            // is why LoadView is guarded.
            LoadData();
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // In dialog mode the form is inflated here with no parent container, using the
            // Activity's inflater.
            var view = GetView(Activity.LayoutInflater);

            // Button listeners are null here. OnShow replaces each button's click listener, which
            // takes over the default dismiss on click so that Delete can ask for confirmation
            // first.
            var dialog = new AlertDialog.Builder(Context)
                .SetPositiveButton(Localization.Save, (IDialogInterfaceOnClickListener)null)
                .SetNegativeButton(Localization.Delete, (IDialogInterfaceOnClickListener)null)
                .SetView(view)
                .Create();

            dialog.SetOnShowListener(this);

            return dialog;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Context.HideKeyboard(null);
            // In dialog mode the content was already set on the AlertDialog, so the base
            // implementation is used. Otherwise the same form is built inside the container.
            return ShowsDialog ? base.OnCreateView(inflater, container, savedInstanceState) : GetView(inflater, container);
        }

        /// <summary>
        /// Builds the form inside a scroll view: one field per meter property, separated by
        /// dividers and disabled until EnableViews runs, plus a hidden previous-reading block. It
        /// ends with LoadView in case the data has already arrived.
        /// </summary>
        private View GetView(LayoutInflater inflater, ViewGroup container = null)
        {
            var view = inflater.Inflate(Resource.Layout.view_scrollview, container, false);

            view.FindViewById<ViewGroup>(Resource.Id.scrollViewContent).AddView(_layout = new LinearLayout(Context) { Orientation = Orientation.Vertical });

            // Embedded mode styles the inner layout as a raised white box. Dialog mode puts the
            // white background on the scroll content instead.
            if (!ShowsDialog)
            {
                _layout.SetBackgroundResource(Resource.Drawable.layout_bg_white_box);
                _layout.Elevation = Context.Resources.GetDimensionPixelSize(Resource.Dimension.customElevationForward);
            }
            else
            {
                view.FindViewById(Resource.Id.scrollViewContent).SetBackgroundResource(Resource.Drawable.layout_bg_white_box);
            }

            _layout.AddView(_labelInput = new LabelEditText(Context)
            {
                Hint = Localization.Label,
                Label = Localization.Label,
                Enabled = false
            });
            _layout.AddView(new Divider(Context));

            _layout.AddView(_refInput = new LabelEditText(Context)
            {
                Hint = Localization.Ref,
                Label = Localization.Ref,
                Enabled = false
            });
            _layout.AddView(new Divider(Context));

            // The hint and label set here are replaced in LoadView depending on the building's
            // country.
            _layout.AddView(_eanInput = new LabelEditText(Context)
            {
                Hint = Localization.Ean,
                Label = Localization.Ean,
                Enabled = false
            });
            _layout.AddView(new Divider(Context));

            _layout.AddView(_providerInput = new LabelEditText(Context)
            {
                Hint = Localization.Provider,
                Label = Localization.Provider,
                Enabled = false
            });
            _layout.AddView(new Divider(Context));

            _layout.AddView(_commentInput = new LabelEditText(Context)
            {
                Hint = Localization.Comment,
                Label = Localization.Comment,
                Enabled = false
            });
            _layout.AddView(new Divider(Context));

            // The structure list for each selector is loaded later in LoadView, once the meter's
            // building structure is known.
            _layout.AddView(_locationSelector = new Structures.StructureSelectorView(Context, FragmentManager)
            {
                LeftText = Localization.MeterLocation,
                Enabled = false
            });

            _layout.AddView(new Divider(Context));

            _layout.AddView(_privateUnitSelector = new Structures.StructureSelectorView(Context, FragmentManager)
            {
                LeftText = Localization.PrivateUnit,
                Enabled = false
            });

            // The divider and the read-only previous reading stay hidden until EnableViews finds a
            // previous reading with a value.
            _layout.AddView(_meterReadingDivider = new Divider(Context){Visibility = ViewStates.Gone});
            _layout.AddView(_meterReadingView = new MeterReadingView(Context){Visibility = ViewStates.Gone, Editable = false, Label = Localization.PreviousMeterReading});

            LoadView();

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Dialog is null in embedded mode, hence the null-conditional.
            Dialog?.Window.SetSoftInputMode(SoftInput.StateHidden);
        }

        /// <summary>
        /// Saving happens here, not on the Save button, so edits are saved whenever the view is
        /// torn down (dismissal or embedded teardown), unless the meter was deleted. Save errors go
        /// to ExceptionHelper instead of escaping the lifecycle callback.
        /// </summary>
        public override void OnDestroyView()
        {
            // Comparing with false also skips the save when Meter is null, because null == false
            // is false.
            if (_viewModel.Meter?.IsDeleted == false)
            {
                try
                {
                    MapView();
                    _viewModel.Save();
                }
                catch (Exception e)
                {
                    ExceptionHelper.HandleException(e, _viewModel, Context);
                }
            }

            // The handler is notified after a delete too, as long as the meter has an id.
            if (_viewModel.Meter?.Id != null)
                Handler?.TryGetTarget()?.OnMeterUpdated(_viewModel.Meter.Id.Value);

            base.OnDestroyView();
        }

        /// <summary>
        /// Because this is async void, exceptions cannot reach the caller, so they are caught here.
        /// An existing view model is reused.
        /// </summary>
        async void LoadData()
        {
            try
            {
                if (_viewModel == null)
                    _viewModel = IocConfig.Resolve<EditBuildingMeterViewModel>();

                await _viewModel.Init(_meterId, _inspectionId);
                // The second call site of LoadView. It does nothing if the layout has not been
                // built yet.
                LoadView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, Context);
            }
        }

        void LoadView()
        {
            // Returns early when either the view model's load (its building comes last) or the
            // layout is not ready yet; the other load path will call again.
            if (_viewModel?.BuildingSummary == null || _layout == null)
                return;

            EnableViews();

            _labelInput.Text = _viewModel.Meter.Label;
            _refInput.Text = _viewModel.Meter.Reference;
            // Countries that the rules mark as EAN countries get the EAN caption. Every other
            // country gets the generic code caption.
            _eanInput.Hint = CountryRules.IsEANCountry(_viewModel.BuildingSummary.Address.Country) ? Localization.Ean : Localization.Code;
            _eanInput.Label = _eanInput.Hint;
            _eanInput.Text = _viewModel.Meter.Code;
            _providerInput.Text = _viewModel.Meter.Provider;
            _commentInput.Text = _viewModel.Meter.Comment;

            // Both selectors are scoped to the meter's building structure but filtered to
            // different allowed structure types.
            _locationSelector.Load(_viewModel.Meter.BuildingStructureId,
                StructureBusinessRules.GetAllowedStructureTypesForLocation());
            _locationSelector.SelectedStructureId = _viewModel.Meter.LocationStructureId;
            _locationSelector.RightText = _viewModel.LocationLabel;

            _privateUnitSelector.Load(_viewModel.Meter.BuildingStructureId,
                StructureBusinessRules.GetAllowedStructureTypesForPrivateUnit());
            _privateUnitSelector.SelectedStructureId = _viewModel.Meter.ApartmentStructureId;
            _privateUnitSelector.RightText = _viewModel.MeterPrivateUnitLabel;

            // Only fills the reading. Its visibility was already decided in EnableViews.
            if (_viewModel.ShowPreviousMeterReading)
            {
                _meterReadingView.MeterReading = _viewModel.PreviousMeterReading;
                _meterReadingView.Multimedium = _viewModel.PreviousMeterReadingMultimedium;
            }
        }

        void EnableViews()
        {
            _labelInput.Enabled = _viewModel.IsLabelEditable;
            _refInput.Enabled = _viewModel.IsReferenceEditable;
            _eanInput.Enabled = _viewModel.IsCodeEditable;
            _providerInput.Enabled = _viewModel.IsProviderEditable;
            _commentInput.Enabled = _viewModel.IsCommentEditable;
            _locationSelector.Enabled = _viewModel.IsLocationEditable;
            _privateUnitSelector.Enabled = _viewModel.IsPrivateUnitEditable;

            // Visible only when the view model allows it and the previous reading has a non-empty
            // value. The divider then copies this visibility.
            _meterReadingView.Visibility = _viewModel.ShowPreviousMeterReading &&
                                           !string.IsNullOrEmpty(_viewModel.PreviousMeterReading?.Value)
                ? ViewStates.Visible
                : ViewStates.Gone;

            _meterReadingDivider.Visibility = _meterReadingView.Visibility;
        }

        /// <summary>
        /// Copies every field back onto the meter, including disabled ones, which still hold the
        /// values LoadView put there.
        /// </summary>
        void MapView()
        {
            _viewModel.Meter.Label = _labelInput.Text;
            _viewModel.Meter.Reference = _refInput.Text;
            _viewModel.Meter.Code = _eanInput.Text;
            _viewModel.Meter.Provider = _providerInput.Text;
            _viewModel.Meter.Comment = _commentInput.Text;
            _viewModel.Meter.LocationStructureId = _locationSelector.SelectedStructureId;
            _viewModel.Meter.ApartmentStructureId = _privateUnitSelector.SelectedStructureId;

        }

        /// <summary>
        /// Marks the meter as deleted before Delete and Dismiss, so the save in OnDestroyView is
        /// skipped.
        /// </summary>
        void Delete()
        {
            _viewModel.Meter.IsDeleted = true;
            _viewModel.Delete();
            Dismiss();
        }

        public void OnClick(View v)
        {
            // The buttons are looked up on each click and compared by reference to tell which one
            // was pressed.
            if (v == ((AlertDialog)Dialog).GetButton(DialogInterface.ButtonNegative))
            {
                // Only Yes deletes. No closes the confirmation and leaves the form open.
                new AlertDialog.Builder(Context)
                    .SetTitle(Localization.Delete)
                    .SetMessage(Localization.AreYouSure)
                    .SetPositiveButton(Localization.Yes, (sender, args) => Delete())
                    .SetNegativeButton(Localization.No, (sender, args) => { })
                    .Show();
            }
            else if (v == ((AlertDialog)Dialog).GetButton(DialogInterface.ButtonPositive))
            {
                // Only dismisses. The save itself runs in OnDestroyView.
                Dismiss();
            }
        }

        /// <summary>
        /// Attaches this fragment's click listener to both buttons, which AlertDialog only returns
        /// once the dialog is shown.
        /// </summary>
        public void OnShow(IDialogInterface dialog)
        {
            var d = dialog as AlertDialog;
            d.GetButton(DialogInterface.ButtonPositive).SetOnClickListener(this);
            d.GetButton(DialogInterface.ButtonNegative).SetOnClickListener(this);
        }
    }
}
