using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;

namespace Milanor.Building.App.Droid.Components.Common
{
    /// <summary>
    /// Activity with a back bar above a master pane and a detail pane. Tablets show both panes side
    /// by side; phones show one page at a time, the detail replacing the master on the back stack.
    /// </summary>
    public abstract class SplitViewActivity : AppCompatActivity, ISplitViewHandler
    {
        /// <summary>
        /// Back stack entries are named with the tag of their fragment, so ValidateFragments and
        /// ReloadToolbar find the fragment on top by the entry name.
        /// </summary>
        const string MasterFragmentTag = "MasterFragment";
        const string DetailFragmentTag = "DetailFragment";

        public BackBar BackBar { get; private set; }

        /// <summary>
        /// The master pane; on phones the details are shown in it too.
        /// </summary>
        public FrameLayout Layout { get; private set; }

        /// <summary>
        /// The detail pane beside the master; it is gone on phones.
        /// </summary>
        public FrameLayout DetailLayout { get; private set; }

        public bool IsTabletMode => Resources.IsTabletMode();

        /// <summary>
        /// Request code of the activities the split view starts for a result.
        /// </summary>
        public virtual int SplitViewRequestCode => 0;

        /// <summary>
        /// False when the subclass builds the fragments itself, after its data has loaded.
        /// </summary>
        protected virtual bool InitFragmentsOnCreate => true;

        public virtual string BackBarTitle
        {
            get => BackBar?.Title;
            set
            {
                if (BackBar != null)
                    BackBar.Title = value;
            }
        }

        public string BackBarSubtitle
        {
            get => BackBar?.Subtitle;
            set
            {
                if (BackBar != null)
                    BackBar.Subtitle = value;
            }
        }

        public abstract MasterFragment GetMasterFragment();

        public abstract DetailFragment GetDetailFragment(int? id, string type);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_split_view);

            BackBar = FindViewById<BackBar>(Resource.Id.split_view_toolbar);
            Layout = FindViewById<FrameLayout>(Resource.Id.master_container);
            DetailLayout = FindViewById<FrameLayout>(Resource.Id.detail_container);

            // Tablets split the width between master and detail; phones give it all to the
            // master pane.
            if (IsTabletMode)
            {
                Layout.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 1);
                DetailLayout.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 2);
            }
            else
            {
                Layout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                DetailLayout.Visibility = ViewStates.Gone;
            }

            if (InitFragmentsOnCreate)
                InitFragments();
        }

        /// <summary>
        /// Puts a new master fragment into the master pane.
        /// </summary>
        protected void InitFragments()
        {
            var masterFragment = GetMasterFragment();
            if (masterFragment == null)
                return;

            masterFragment.SplitViewHandler = new WeakReference<ISplitViewHandler>(this);

            SupportFragmentManager.BeginTransaction()
                .Replace(Layout.Id, masterFragment, MasterFragmentTag)
                .Commit();
        }

        public void ShowDetail(int? id, string type = null)
        {
            var detailFragment = GetDetailFragment(id, type);
            if (detailFragment == null)
                return;

            detailFragment.SplitViewHandler = new WeakReference<ISplitViewHandler>(this);

            if (IsTabletMode)
            {
                // The detail pane shows one detail at a time; the one before is dropped.
                SupportFragmentManager.BeginTransaction()
                    .Replace(DetailLayout.Id, detailFragment, DetailFragmentTag)
                    .SetTransition(FragmentTransaction.TransitFragmentFade)
                    .Commit();
            }
            else
            {
                // On phones the detail covers the master, and Back brings the master back.
                SupportFragmentManager.BeginTransaction()
                    .SetCustomAnimations(Resource.Animation.enter_from_right, Resource.Animation.exit_to_left,
                        Resource.Animation.enter_from_left, Resource.Animation.exit_to_right)
                    .Replace(Layout.Id, detailFragment, DetailFragmentTag)
                    .AddToBackStack(DetailFragmentTag)
                    .Commit();
            }
        }

        /// <summary>
        /// Builds the master pane again, so it shows the current data.
        /// </summary>
        public void UpdateMaster(int? id, string type = null)
        {
            InitFragments();
        }
    }
}
