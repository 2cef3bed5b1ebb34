/*
 * Shows and edits one building inspection. OnCreate reads the inspection and structure ids from
 * the fragment arguments. LoadData resolves the view model, loads it by inspection id, then calls
 * LoadView, which fills panels that OnCreateView built once. Comment and conditions text is copied
 * back into the view model and saved each time the fragment pauses. Issue edits come back through
 * OnIssueUpdated and OnIssueDeleted, which reload only the issues and refresh the issue list.
 * InspectionIdentificationView draws a building summary (photo, label, address, last inspection)
 * each time its Building is assigned.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using BumpTech.GlideLib;
using BumpTech.GlideLib.Load.Engines;
using BumpTech.GlideLib.Requests;
using Milanor.Building.App.Droid.Components.Inspections.Evaluation;
using Milanor.Building.App.Droid.Components.StructureContact;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using System;
using System.Threading.Tasks;

namespace Milanor.Building.App.Droid.Components.Inspections
{
    /// <summary>
    /// Acts as the direct-issue handler for its issue list and as the edit handler for the issue
    /// editor, so both report back to this fragment.
    /// </summary>
    public class InspectionBuildingDetailFragment : InspectionDetailFragment<InspectionBuildingViewModel>, IDirectIssueHandler, IIssueEditHandler
    {
        private DirectIssueListComponent _directIssuesView;
        private PanelView _identificationPanel;
        private PanelView _inspectionTypePanel;
        private PanelView _commentPanel;
        private PanelView _contactInfoPanel;
        private PanelView _conditionsPanel;
        private PanelView _instructionsPanel;
        /// <summary>
        /// The only child of the instructions panel, created with the panel and then only updated,
        /// unlike the editors below, which are rebuilt on each load.
        /// </summary>
        private TextView _instructionsView;
        /// <summary>
        /// Reassigned by LoadConditionsView on every load, so MapView always reads the editor
        /// currently on screen.
        /// </summary>
        private EditText _conditionsView;
        private EditText _commentsView;
        private int _inspectionId;
        /// <summary>
        /// Passed only to the issue list's Load call.
        /// </summary>
        private int _structureId;

        private const string InspectionIdParam = "InspectionIdParam";
        private const string StructureIdParam = "StructureIdParam";
        /// <summary>
        /// Read from resources on every access rather than cached.
        /// </summary>
        int Padding => Resources.PaddingMedium();
        public override InspectionBuildingViewModel ViewModel { get; protected set; }

        /// <summary>
        /// Stores the ids in the Arguments bundle, which Android restores if it recreates the
        /// fragment, so OnCreate can read them back.
        /// </summary>
        public static InspectionBuildingDetailFragment New(int inspectionId, int structureId)
        {
            var bundle = new Bundle();
            bundle.PutInt(InspectionIdParam, inspectionId);
            bundle.PutInt(StructureIdParam, structureId);

            return new InspectionBuildingDetailFragment { Arguments = bundle };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Bundle.GetInt returns 0 for a missing key, so a fragment created without New gets
            // ids of 0.
            _inspectionId = Arguments.GetInt(InspectionIdParam);
            _structureId = Arguments.GetInt(StructureIdParam);
        }

        /// <summary>
        /// Panels are created empty here in their on-screen order, top to bottom. The Load*View
        /// methods later fill or replace their contents.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container)
        {
            var root = inflater.Inflate(Resource.Layout.FragmentInspectionBuilding, container, false);

            var centeredLayout = root.FindViewById<FrameLayout>(Resource.Id.centeredLayout);

            var layout = root.FindViewById<LinearLayout>(Resource.Id.layout);
            // LayoutTransition leaves Changing off by default; turning it on animates layout
            // shifts not caused by adding or removing children, such as a panel collapsing or
            // growing.
            layout.LayoutTransition.EnableTransitionType(Android.Animation.LayoutTransitionType.Changing);
            layout.AddView(_identificationPanel = new PanelView(Context) { Title = Localization.Identification });
            // Starts hidden; LoadInspectionTypeView shows it only when the view model's
            // ShowInspectionType is true.
            layout.AddView(_inspectionTypePanel = new PanelView(Context) { Title = Localization.InspectionType, Visibility = ViewStates.Gone });

            layout.AddView(_contactInfoPanel = new PanelView(Context) { Title = Localization.ContactInfo });

            layout.AddView(_directIssuesView = new DirectIssueListComponent(Context)
            {
                Title = Localization.Issues,
                IssueHandler = new System.WeakReference<IDirectIssueHandler>(this),
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
                {
                    BottomMargin = Resources.MarginMedium()
                }
            });

            layout.AddView(_commentPanel = new PanelView(Context) { Title = Localization.Comment });
            layout.AddView(_conditionsPanel = new PanelView(Context) { Title = Localization.Conditions });
            layout.AddView(_instructionsPanel = new PanelView(Context) { Title = Localization.Instructions, Visibility = ViewStates.Gone });
            _instructionsPanel.AddView(_instructionsView = new TextView(Context));
            // The contacts panel starts collapsed; its expand and collapse captions are set only
            // after the contacts have loaded.
            _contactInfoPanel.Collapsible = true;
            _contactInfoPanel.Collapsed = true;

            layout.SetPadding(null, null, null, Resources.FabVerticalPadding());

            return root;
        }

        public override void OnPause()
        {
            // Save is async void, so base.OnPause runs before the save finishes, and any error is
            // handled inside Save rather than here.
            Save();
            base.OnPause();
        }

        private async void Save()
        {
            try
            {
                // Copies the editors' text into the model first so the save includes what the user
                // typed.
                MapView();
                await ViewModel.Save();
            }
            catch (Exception e)
            {
                e.HandleException(ViewModel, Context);
            }
        }

        protected override async Task LoadData()
        {
            try
            {
                // Resolved once and then reused on later reloads.
                if (ViewModel == null)
                    ViewModel = IocConfig.Resolve<InspectionBuildingViewModel>();

                await ViewModel.Load(_inspectionId);

                // Runs only after Load has completed, so every panel reads loaded data.
                LoadView();
            }
            catch (Exception e)
            {
                e.HandleException(ViewModel, Context);
            }
        }

        private void MapView()
        {
            // The editors exist only after LoadView has built them; before that the ?. yields
            // null, and null is what gets assigned.
            ViewModel.Inspection.Comment = _commentsView?.Text;
            ViewModel.Inspection.Conditions = _conditionsView?.Text;
        }

        protected override void LoadView()
        {
            // Nothing can be drawn until LoadData has set a view model.
            if (ViewModel == null)
                return;

            Title = ViewModel.Title;

            LoadIssuesView();

            LoadIdentificationView();
            LoadInspectionTypeView();
            LoadCommentsView();
            // Its Task is not awaited, so the conditions and instructions panels fill while the
            // contacts are still loading.
            LoadContactInfoViewAsync();
            LoadConditionsView();
            LoadInstructionsView();
        }

        private void LoadIdentificationView()
        {
            if (_identificationPanel == null)
                return;

            // Clearing first makes repeated loads replace the content instead of stacking it.
            _identificationPanel.RemoveAllViews();

            _identificationPanel.AddView(new InspectionIdentificationView(Context) { Building = ViewModel.Building });
        }

        private void LoadInspectionTypeView()
        {
            if (_inspectionTypePanel == null)
                return;

            // Recomputed on every load, so the panel can appear or disappear when the view model
            // changes.
            _inspectionTypePanel.Visibility = ViewModel.ShowInspectionType ? ViewStates.Visible : ViewStates.Gone;

            _inspectionTypePanel.RemoveAllViews();

            var textView = new TextView(Context) { Text = EnumTranslations.GetTranslation(ViewModel.InspectionType) };
            textView.SetPadding(Padding, Padding, Padding, Padding);

            _inspectionTypePanel.AddView(textView);
        }

        private void LoadCommentsView()
        {
            if (_commentPanel == null)
                return;

            _commentPanel.RemoveAllViews();

            // A new editor replaces the old one each load, initialised from the model's current
            // comment.
            _commentPanel.AddView(_commentsView = new EditText(Context)
            {
                Hint = string.Format(Localization.AddItem, Localization.Comment),
                Text = ViewModel.Inspection.Comment,
                Background = null
            });

            _commentsView.SetMaxLength();
        }

        private async Task LoadContactInfoViewAsync()
        {
            if (_contactInfoPanel == null)
                return;

            // A fresh read-only list on each load. The panel is cleared only after loading
            // finishes, so the old contacts stay visible meanwhile.
            var contactListView = new StructureContactListView(Context) { IsEditable = false };

            await contactListView.LoadDataAsync(ViewModel.Building.StructureId);

            _contactInfoPanel.RemoveAllViews();
            _contactInfoPanel.AddView(contactListView);
            // Both captions include BuildingContactCount; with 3 contacts, each format string
            // receives 3 as its argument.
            _contactInfoPanel.SetExpandCollapseMessages(string.Format(Localization.ContactInfo_ExpandMessage, contactListView.BuildingContactCount), string.Format(Localization.ContactInfo_CollapseMessage, contactListView.BuildingContactCount));
        }

        private void LoadConditionsView()
        {
            if (_conditionsPanel == null)
                return;

            _conditionsPanel.RemoveAllViews();

            _conditionsPanel.AddView(_conditionsView = new EditText(Context)
            {
                Hint = Localization.Conditions,
                Text = ViewModel.Inspection.Conditions,
                Background = null
            });
        }

        private void LoadInstructionsView()
        {
            if (_instructionsView == null)
                return;

            // Hidden when the instructions are null or empty, shown otherwise.
            _instructionsPanel.Visibility = string.IsNullOrEmpty(ViewModel.Inspection.Instructions) ? ViewStates.Gone : ViewStates.Visible;

            _instructionsView.Text = ViewModel.Inspection.Instructions;
        }

        public void SelectDirectIssue(int issueId, bool isNew)
            => IssueEditFragment.DisplayAt(FragmentManager, View, issueId, isNew, _inspectionId, this, true);

        /// <summary>
        /// async void, so errors from the reload are handled here rather than reaching the caller.
        /// </summary>
        public async void OnIssueUpdated(int? id)
        {
            try
            {
                await ViewModel.LoadIssues();
                LoadIssuesView();
            }
            catch (Exception e)
            {
                e.HandleException(ViewModel, Context);
            }
        }

        public void OnIssueDeleted(int? id)
        {
            // A deletion triggers the same issue reload as an update.
            OnIssueUpdated(id);
        }

        private void LoadIssuesView()
        {
            // Skipped while the fragment is not visible or before OnCreateView has built the list.
            if (IsVisible && _directIssuesView != null)
            {
                _directIssuesView.Load(_inspectionId, _structureId, false);
            }
        }
    }

    /// <summary>
    /// Builds its child views once in the constructor and redraws them each time Building is set.
    /// </summary>
    public class InspectionIdentificationView : FrameLayout
    {
        private ImageView _photoView;
        private TextView _labelView;
        private TextView _addressView;
        private BuildingSummary _building;
        private TextView _descriptionView;

        public BuildingSummary Building
        {
            get => _building;
            set
            {
                _building = value;
                // Assigning Building redraws the view immediately.
                LoadBuildingView();
            }
        }

        public InspectionIdentificationView(Android.Content.Context context) : base(context)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Inflated without a parent and then added as this frame's only child.
            var root = View.Inflate(Context, Resource.Layout.ComponentBuilding, null);

            _photoView = root.FindViewById<ImageView>(Resource.Id.photoView);
            _labelView = root.FindViewById<TextView>(Resource.Id.labelView);
            _addressView = root.FindViewById<TextView>(Resource.Id.addressView);
            _descriptionView = root.FindViewById<TextView>(Resource.Id.descriptionView);

            this.AddView(root);
        }

        private void LoadBuildingView()
        {
            // Memory and disk caching are both turned off, so the image is read from the local
            // file on every load.
            if (!string.IsNullOrEmpty(Building.Multimedium?.LocalFilePath))
            {
                ((RequestBuilder)Glide.With(Context)
                    .Load(Building.Multimedium.LocalFilePath)
                    .Apply(RequestOptions.SkipMemoryCacheOf(true))
                    .Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.None)))
                    .Into(_photoView);
            }
            else
            {
                // Without a local photo, the image view is only tinted with the dark icon color.
                _photoView.SetColorFilter(Context.GetColorCompat(AppColor.IconDark_FontLight));
            }

            _labelView.Text = Building.Address.Label;
            _labelView.HideIfEmpty();

            _addressView.Text = Building.Address.Format();
            _addressView.HideIfEmpty();

            // Gives two lines, for example "<LastInspection>: <type>" and then "<short date> <By>
            // <executor name>". With no last inspection the view is hidden.
            if (Building.LastInspectionDetail?.Inspection != null)
                _descriptionView.Text = $"{Localization.LastInspection}: {EnumTranslations.GetTranslation(Building.LastInspectionDetail.Inspection.Type)}\n{Building.LastInspectionDetail.Inspection.ExecutedOn:d} {Localization.By} {Building.LastInspectionDetail.ExecutorContact?.FullName()}";
            else
                _descriptionView.Visibility = ViewStates.Gone;
        }
    }
}
