using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.App;
using Milanor.Building.App.Droid.Components.Multimedia;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;

namespace Milanor.Building.App.Droid.Components.Inspections.Finish
{
    /// <summary>
    /// Shows an inspection report. An inspection still being finished is previewed as HTML built
    /// on the device; the report of a completed inspection is the PDF the server made, opened
    /// from the file store.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class InspectionReportPreviewActivity : AppCompatActivity
    {
        const string InspectionIdParam = "InspectionIdParam";
        const string CompleteInspectionParam = "CompleteInspectionParam";
        const string ReportTypeParam = "ReportTypeParam";
        const string IncludeIssuesAppendixParam = "IncludeIssuesAppendixParam";
        const string IsPreviewParam = "IsPreviewParam";

        int _inspectionId;
        bool _completeInspection;
        ReportType _reportType;
        bool _includeIssuesAppendix;

        BackBar _toolbar;
        ProgressBar _progress;
        WebView _webView;

        InspectionReportPreviewViewModel ViewModel { get; set; }

        /// <summary>
        /// A null isPreview means a preview unless the inspection is complete.
        /// </summary>
        public static Intent New(Context context, int inspectionId, bool completeInspection, ReportType reportType, bool includeIssuesAppendix = false, bool? isPreview = null)
        {
            var intent = new Intent(context, typeof(InspectionReportPreviewActivity));
            intent.PutExtra(InspectionIdParam, inspectionId);
            intent.PutExtra(CompleteInspectionParam, completeInspection);
            intent.PutExtra(ReportTypeParam, (int)reportType);
            intent.PutExtra(IncludeIssuesAppendixParam, includeIssuesAppendix);
            intent.PutExtra(IsPreviewParam, isPreview ?? !completeInspection);
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _inspectionId = Intent.GetIntExtra(InspectionIdParam, -1);
            _completeInspection = Intent.GetBooleanExtra(CompleteInspectionParam, false);
            _reportType = (ReportType)Intent.GetIntExtra(ReportTypeParam, (int)ReportType.Full);
            _includeIssuesAppendix = Intent.GetBooleanExtra(IncludeIssuesAppendixParam, false);

            SetContentView(Resource.Layout.activity_report_preview);

            _toolbar = FindViewById<BackBar>(Resource.Id.toolbar);
            _toolbar.Title = Intent.GetBooleanExtra(IsPreviewParam, true) ? Localization.PreviewReport : Localization.InspectionReport;
            _toolbar.Subtitle = EnumTranslations.GetTranslation(_reportType);

            _progress = FindViewById<ProgressBar>(Resource.Id.progressBar);
            _progress.Visibility = ViewStates.Visible;

            // The page stays hidden until the report is in it, so only the spinner shows while
            // the report is built.
            _webView = new WebView(this) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent), Visibility = ViewStates.Gone };
            FindViewById<ViewGroup>(Resource.Id.content).AddView(_webView);

            LoadData();
        }

        /// <summary>
        /// async void: a failed load is reported and the screen closes.
        /// </summary>
        async void LoadData()
        {
            try
            {
                ViewModel ??= IocConfig.Resolve<InspectionReportPreviewViewModel>();

                if (_completeInspection)
                {
                    var pdfUrl = await ViewModel.LoadAsPdf(_inspectionId, _reportType);
                    // The server makes the PDF after the finished inspection is synced; until a
                    // later sync brings it, there is nothing to show.
                    if (string.IsNullOrEmpty(pdfUrl))
                    {
                        Toast.MakeText(this, Localization.NoReportsForInspection, ToastLength.Short).Show();
                    }
                    else
                    {
                        var fileName = await ViewModel.GetFileName(_inspectionId);
                        // The document screen downloads the PDF and opens it in a PDF viewer.
                        StartActivity(MultimediumActivity.New(this, pdfUrl, MultimediumType.Pdf, fileName + ".pdf", _toolbar.Title));
                    }
                    Finish();
                    return;
                }

                var html = await ViewModel.LoadAsHtml(_inspectionId, _reportType, _includeIssuesAppendix);
                if (IsDestroyed)
                    return;
                _webView.LoadDataWithBaseURL(null, html, "text/html", "UTF-8", null);
                _webView.Visibility = ViewStates.Visible;
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
                Finish();
            }

            if (_progress != null)
                _progress.Visibility = ViewStates.Gone;
        }
    }
}
