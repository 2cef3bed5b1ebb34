/*
 * Shows a floor of an inspection: an identification panel, the floor's direct issues, an editable
 * inspection comment and an embedded multimedia area. New stores the inspection and structure ids
 * in the arguments bundle, and OnCreate reads them back. LoadData resolves the view model once,
 * loads it and fills every part through LoadView. The comment is written back to the view model
 * only in OnDestroy, and the view model is saved there.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Components.Inspections.Evaluation;
using Milanor.Building.App.Droid.Components.Multimedia;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Translations;
using AndroidX.Fragment.App;
using static Android.Views.View;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace Milanor.Building.App.Droid.Components.Inspections
{
    internal class InspectionFloorDetailFragment : InspectionDetailFragment<InspectionFloorDetailViewModel>, IIssueEditHandler, IDirectIssueHandler
    {
        public override InspectionFloorDetailViewModel ViewModel { get; protected set; }

        private PanelView _identificationPanel;
        private DirectIssueListComponent _directIssuesView;
        private EditText _commentView;
        private FrameLayout _mediaLayout;

        /// <summary>
        /// Keys for the arguments bundle, shared by New and OnCreate.
        /// </summary>
        const string InspectionIdParam = "InspectionIdParam";
        const string StructureIdParam = "StructureIdParam";
        private int _inspectionId;
        private int _structureId;

        public static InspectionFloorDetailFragment New(int inspectionId, int structureId)
        {
            var bundle = new Bundle();
            bundle.PutInt(InspectionIdParam, inspectionId);
            bundle.PutInt(StructureIdParam, structureId);

            var fragment = new InspectionFloorDetailFragment
            {
                Arguments = bundle,
            };

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _inspectionId = Arguments.GetInt(InspectionIdParam);
            _structureId = Arguments.GetInt(StructureIdParam);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_nested_scroll, container, false);

            var containerLayout = view.FindViewById<FrameLayout>(Resource.Id.content);
            var layout = view.FindViewById<LinearLayout>(Resource.Id.layout);
            // Depends on the inflated layout having a LayoutTransition, and animates siblings when
            // a child appears.
            layout.LayoutTransition.EnableTransitionType(Android.Animation.LayoutTransitionType.ChangingAppearing);
            
            layout.AddView(_identificationPanel = new PanelView(Context)
            {
                Title = Localization.Identification,
            });

            layout.AddView(_directIssuesView = new DirectIssueListComponent(Context)
            {
                Title = Localization.Issues,
                IssueHandler = new WeakReference<IDirectIssueHandler>(this),
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
                {
                    BottomMargin = Resources.MarginMedium()
                }
            });

            var commentPanel = new PanelView(Context)
            {
                Title = Localization.InspectionComment,
            };

            commentPanel.AddView(_commentView = new EditText(Context)
            {
                Hint = string.Format(Localization.AddItem, Localization.Comment),
                Background = null,
            });

            // Limits the comment's length through an extension method.
            _commentView.SetMaxLength();

            layout.AddView(commentPanel);

            // The frame needs a generated id because LoadMediaView replaces a child fragment into
            // it by id.
            layout.AddView(_mediaLayout = new FrameLayout(Context)
            {
                Id = GenerateViewId(),
            });
            
            layout.SetPadding(null, null, null, Resources.FabVerticalPadding());

            return view;
        }

        /// <summary>
        /// MapView copies the edited comment into the view model before Save, so edits are stored
        /// only when the fragment is destroyed.
        /// </summary>
        public override async void OnDestroy()
        {
            base.OnDestroy();

            MapView();

            if (ViewModel != null)
            {
                await ViewModel.Save();
            }
        }

        private void MapView()
        {
            if (ViewModel != null)
            {
                ViewModel.Comment = _commentView.Text;
            }
        }

        /// <summary>
        /// Unlike the caller-driven pattern, this method catches its own errors and fills the view
        /// right after loading.
        /// </summary>
        protected override async Task LoadData()
        {
            try
            {
                if (ViewModel == null)
                {
                    ViewModel = IocConfig.Resolve<InspectionFloorDetailViewModel>();
                }

                await ViewModel.Load(_inspectionId, _structureId);

                LoadView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        protected override void LoadView()
        {
            Title = ViewModel.Title;

            LoadIdentificationView();
            LoadIssuesView();
            LoadCommentsView();
            LoadMediaView();
        }

        private void LoadIdentificationView()
        {
            if (_identificationPanel == null) return;

            // Clearing the panel first keeps a reload from stacking a second identification view.
            _identificationPanel.RemoveAllViews();

            _identificationPanel.AddView(new InspectionIdentificationView(Context)
            {
                Building = ViewModel.Building
            });
        }

        private void LoadIssuesView()
        {
            // Skips loading while the fragment is not visible.
            if (!IsVisible || _directIssuesView == null) return;

            _directIssuesView.Load(_inspectionId, _structureId, false);
        }

        private void LoadCommentsView()
        {
            if (_commentView != null)
            {
                _commentView.Text = ViewModel.Comment;
            }
        }

        private void LoadMediaView()
        {
            // The multimedia fragment is replaced only while the fragment is attached and not
            // being removed; each call swaps in a new one.
            if (_mediaLayout != null && Context != null && !IsRemoving && !IsDetached)

                ChildFragmentManager?.BeginTransaction().Replace(
                    _mediaLayout.Id,
                    MultimediaFragment.New(structureId: _structureId, enabled: true))
                .Commit();
        }


        public void SelectDirectIssue(int issueId, bool isNew)
        {
            IssueEditFragment.DisplayAt(FragmentManager, View, issueId, isNew, _inspectionId, this);
        }

        /// <summary>
        /// Reloads the issues and their list, leaving the comment and the media untouched.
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
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        /// <summary>
        /// A deletion takes the same path as an update.
        /// </summary>
        public void OnIssueDeleted(int? id)
        {
            OnIssueUpdated(id);
        }
    }
}
