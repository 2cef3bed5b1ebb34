/*
 * Shows the final step of an inspection: a comment field, a metrics summary, the inspector's
 * signature, an optional issues-appendix checkbox, and preview and finish buttons, all built in
 * code inside one vertical layout. OnCreate builds the views, awaits the view model load and then
 * fills them. OnResume reloads the data and refreshes the signature. The comment is written back
 * to the view model on pause, unless finishing has already succeeded. Finishing asks for
 * confirmation, saves the comment, finishes the inspection and returns to the home tab with a
 * forced sync.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using View = Android.Views.View;

namespace Milanor.Building.App.Droid.Components.Inspections.Finish
{
    /// <summary>
    /// Orientation and screen-size changes don't recreate the activity, so the views built in
    /// OnCreate and the loaded view model survive rotation. AdjustPan pans the window so the
    /// focused comment field stays visible above the keyboard.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class InspectionFinishActivity : AppCompatActivity, View.IOnClickListener, IClearSignatureHandler, IInspectionReportTypeHandler
    {


        /// <summary>
        /// Read from the launch intent, -1 when the extra is absent, and passed as it is to the
        /// view model load and to the report preview.
        /// </summary>
        private int _inspectionId;


        /// <summary>
        /// Resolved by LoadData on first use and kept for the activity's life, so the reloads in
        /// OnResume reuse the same instance.
        /// </summary>
        public FinishInspectionViewModel ViewModel { get; private set; }

        /// <summary>
        /// Set only after Finish succeeds, so the OnPause that follows leaving this screen does not
        /// write the comment again.
        /// </summary>
        private bool _isFinished;

        private LinearLayout _layout;

        private SignatureView _signatureView;


        /// <summary>
        /// Row holding the appendix checkbox. It starts Gone and becomes visible only when the
        /// loaded view model reports CanIncludeAppendix.
        /// </summary>
        private ViewGroup _includeAppendixLayout;


        private const string InspectionIdParam = "InspectionIdParam";

        private const string ReportTypeParam = "ReportTypeParam";

        private SplitLabelView _includeAppendixView;

        private CheckBox _includeAppendixCheckBox;

        private Button _previewButton;

        private Button _finishButton;

        private BackBar _backBar;

        private PanelView _commentPanel;

        private EditText _commentsView;

        private PanelView _summaryPanel;

        private TextView _summaryView;

        private PanelView _reportTypePanel;

        private InspectionReportTypeListView _reportTypeView;

        private PanelView _signaturePanel;




        /// <summary>
        /// Builds the intent that starts this screen. The id is its only extra and is read back
        /// under the same key in OnCreate.
        /// </summary>
        public static Intent New(Context context, int inspectionId)
        {
            var intent = new Intent(context, typeof(InspectionFinishActivity));
            intent.PutExtra(InspectionIdParam, inspectionId);
            return intent;
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_inspection_finish);


            _inspectionId = Intent.GetIntExtra(InspectionIdParam, -1);


            _backBar = FindViewById<BackBar>(Resource.Id.backbar);
            _layout = FindViewById<LinearLayout>(Resource.Id.layout);
            // A focusable container that requests focus keeps the comment field from taking focus,
            // and opening the keyboard, when the screen appears.
            _layout.Focusable = true;
            _layout.FocusableInTouchMode = true;
            _layout.RequestFocus();
            _backBar.Title = Localization.Finish;


            _layout.AddView(_commentPanel = new PanelView(this)
            {
                Title = Localization.Comment
            });

            _commentPanel.AddView(_commentsView = new EditText(this)
            {
                Hint = string.Format(Localization.AddItem, Localization.Comment),
                InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagCapSentences
            });

            _commentsView.SetMaxLength();

            _layout.AddView(_summaryPanel= new PanelView(this)
            {
                Title = Localization.InspectionMetrics
            });

            _summaryPanel.AddView(_summaryView = new TextView(this));

            _layout.AddView(_signaturePanel = new PanelView(this)
            {
                Title = Localization.Signature
            });

            // The signature view sends clear requests back through a weak reference to this
            // activity, which forwards them to ClearSignature.
            _signaturePanel.AddView(_signatureView = new SignatureView(this, new WeakReference<IClearSignatureHandler>(this))
            {
                CanEditEmail = false
            });

            
            _layout.AddView(_includeAppendixLayout = new MaterialButtonLayout(this) { Visibility = ViewStates.Gone, LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) });

            _includeAppendixLayout.AddView(_includeAppendixView = new SplitLabelView(this)
            {
                LeftText = Localization.IncludeIssuesAppendix,
                AutoSizeText = true,
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            });

            _includeAppendixView.SetBackgroundColor(this.GetColorCompat(Resource.Color.Gray100));

            _includeAppendixView.SetPadding(null, Resources.PaddingSmall(), null, Resources.PaddingSmall());


            // Checked by default, so the appendix is included unless the user unticks it.
            _includeAppendixView.AddView(_includeAppendixCheckBox = new CheckBox(this) { Checked = true });

            // A tap anywhere on the label row goes to OnClick, which toggles the checkbox.
            _includeAppendixView.SetOnClickListener(this);

            _layout.AddView(_previewButton = new Button(this)
            {
                Text = Localization.PreviewReport
            });

            _previewButton.SetOnClickListener(this);

            _layout.AddView(_finishButton = new Button(this)
            {
                Text = Localization.Finish
            });

            _finishButton.SetTextColor(this.GetColorCompat(Resource.Color.White));

            _finishButton.SetOnClickListener(this);

            // The views are filled only after the load awaited here completes. Until then they
            // show their construction defaults.
            await LoadData();

            LoadCommentsView();
            LoadSummaryView();
            LoadAppendixCheckView();
            LoadFinishButtonView();

        }

        


        /// <summary>
        /// OnResume also runs right after OnCreate, so on first display the view model is loaded
        /// twice. Each time the screen returns to the foreground, the data is reloaded and the
        /// signature view is refreshed from it.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();

            await LoadData();

            LoadSignatureView();

        }

        protected override void OnPause()
        {
            // Save is async void, so the pause goes on without waiting for the comment update to
            // complete.
            if(!_isFinished)Save();
            base.OnPause();
        }


        private async void Save()
        {
            try
            {
                // Skips the write when the view model hasn't been resolved yet or the comment view
                // hasn't been built yet.
                if (this.ViewModel != null && _commentsView != null)
                    await ViewModel.UpdateComment(_commentsView.Text);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
            }
        }

        private async Task LoadData()
        {
            try
            {
                if (ViewModel == null) ViewModel = IocConfig.Resolve<FinishInspectionViewModel>();
                await ViewModel.Load(_inspectionId);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
            }
        }

        private void LoadCommentsView()
        {
            _commentsView.Text = ViewModel.Inspection.Comment;
        }

        private void LoadSummaryView()
        {
            _summaryView.Text = this.ViewModel.Summary;
        }

        private void LoadReportTypeView()
        {
        }

        private void LoadSignatureView()
        {
            // Only the first signature is shown. A null list, an empty list or a missing signature
            // record all leave the view with a null signature.
            _signatureView.Signature = ViewModel.Signatures?.FirstOrDefault()?.InspectionSignature
                ?.Multimedium;
            _signatureView.Contact = ViewModel.Inspector;
            _signatureView.Inspection = ViewModel.Inspection;
        }

        private void LoadAppendixCheckView()
        {
            _includeAppendixLayout.Visibility = this.ViewModel.CanIncludeAppendix
                ? ViewStates.Visible
                : ViewStates.Gone;
        }

        private void LoadFinishButtonView()
        {
        }


        private async void FinishInspection()
        {

            try
            {
                await this.ViewModel.UpdateComment(_commentsView.Text);
                // The appendix is requested only when the view model allows it and the box is
                // ticked. With CanIncludeAppendix false, the checkbox state is ignored, even
                // though it defaults to checked.
                await ViewModel.Finish(this.ViewModel.CanIncludeAppendix && _includeAppendixCheckBox.Checked);
                _isFinished = true;
                Toast.MakeText(this, Localization.InspectionFinished, ToastLength.Short)
                    .Show();

                // Returns to the home tab with a forced sync. ClearTop closes the activities above
                // an existing home tab instance, and Finish closes this one.
                var intent = MainTabActivity.New(this, MainTabActivity.MainTabTypes.Home,
                    syncType: MainTabActivity.SyncType.StartForced);
                intent.SetFlags(ActivityFlags.ClearTop);
                StartActivity(intent);
                Finish();
            }
            catch (Exception e)
            {
                // A failure in updating or finishing leaves _isFinished false and the screen open,
                // so a later pause still saves the comment.
                ExceptionHelper.HandleException(e, ViewModel, this);
            }


        }

        public void OnClick(View v)
        {
            if (v == _includeAppendixView)
            {
                // Forwarding the row tap to the checkbox toggles it as if the box itself had been
                // tapped.
                _includeAppendixCheckBox.PerformClick();
            }

            else if (v == _finishButton)
            {

                // Finishing runs only from the dialog's positive button. Cancel closes the dialog
                // and does nothing else.
                new AndroidX.AppCompat.App.AlertDialog.Builder(this)
                    .SetTitle(Localization.FinishInspectionAlert)
                    .SetMessage(Localization.FinishInspectionDescription)
                    .SetPositiveButton(Localization.OK, (sender, args) => FinishInspection())
                    .SetNegativeButton(Localization.Cancel, (sender, args) => { })
                    .Show();
            }

            else if (v == _previewButton)
            {
                // The report type for the preview comes from the inspection's own type, not from
                // any choice made on this screen.
                PreviewReport(ViewModel.Inspection.Type.ToReportType());
            }
                
        }

        public void ClearSignature(int contactId)
        {
            // Called by the signature view through its weak handler reference. The clearing itself
            // is left entirely to the view model.
            ViewModel.ClearSignatureForContact(contactId);
        }

        public void SelectReportType(ReportType reportType, bool isSelected)
        {
            LoadFinishButtonView();

        }

        public void PreviewReport(ReportType reportType)
        {
            // Applies the same appendix condition as FinishInspection: the view model must allow
            // it and the box must be ticked.
            StartActivity(InspectionReportPreviewActivity.New(this, _inspectionId, false, reportType, ViewModel.CanIncludeAppendix && _includeAppendixCheckBox.Checked));
        }
    }
}
