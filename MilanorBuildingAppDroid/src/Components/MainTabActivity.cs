using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Google.Android.Material.Tabs;
using Milanor.Building.App.Droid.Components.Buildings;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Components.Settings;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Model;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
#pragma warning disable CS0618

namespace Milanor.Building.App.Droid.Components
{
    /// <summary>
    /// The main screen after login: tabs for the inspections, the buildings, the units and the
    /// settings, as the login may see them, and a Sync tab that synchronises with the server.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainTabActivity : ATabActivity, IProgress<SyncProgress>
    {
        /// <summary>
        /// Home is the first tab the login may see.
        /// </summary>
        public enum MainTabTypes
        {
            Home,
            Buildings
        }

        /// <summary>
        /// Whether the screen synchronises when it opens: not at all, when a connection is there,
        /// or always (a missing connection is then reported).
        /// </summary>
        public enum SyncType
        {
            DontStart,
            StartIfNecessary,
            StartForced
        }

        const string MainTabTypeParam = "MainTabTypeParam";
        const string SyncTypeParam = "SyncTypeParam";

        const string InspectionsTag = "Inspections";
        const string BuildingsTag = "Buildings";
        const string UnitsTag = "Units";
        const string SettingsTag = "Settings";
        const string SyncTag = "Sync";

        MainTabTypes _mainTabType;
        SyncType _syncType;

        TabBarViewModel _tabBarViewModel;
        HomeViewModel _homeViewModel;

        /// <summary>
        /// The tab whose page is shown; the Sync tab shows no page of its own.
        /// </summary>
        string _contentTabTag;
        bool _isSyncing;
        ProgressDialog _progressDialog;

        /// <summary>
        /// Without these extras (as after login) the Home tab opens without a sync.
        /// </summary>
        public static Intent New(Context context, MainTabTypes mainTabType, SyncType syncType)
        {
            var intent = new Intent(context, typeof(MainTabActivity));
            intent.PutExtra(MainTabTypeParam, (int)mainTabType);
            intent.PutExtra(SyncTypeParam, (int)syncType);
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            _mainTabType = (MainTabTypes)Intent.GetIntExtra(MainTabTypeParam, (int)MainTabTypes.Home);
            _syncType = (SyncType)Intent.GetIntExtra(SyncTypeParam, (int)SyncType.DontStart);

            // GetTabs runs inside base.OnCreate, so the view models must be ready before it.
            _tabBarViewModel = IocConfig.Resolve<TabBarViewModel>();
            _homeViewModel = IocConfig.Resolve<HomeViewModel>();
            try
            {
                _tabBarViewModel.LoadLoginId();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _tabBarViewModel, this);
            }

            base.OnCreate(savedInstanceState);

            if (_mainTabType == MainTabTypes.Buildings)
                FindTab(BuildingsTag)?.Select();

            switch (_syncType)
            {
                case SyncType.StartIfNecessary:
                    // Changes made offline stay on the device until a later sync.
                    if (ConnectivityHelper.IsConnectedOrConnecting(this))
                        StartSync();
                    break;
                case SyncType.StartForced:
                    StartSync();
                    break;
            }
        }

        protected override List<Tab> GetTabs()
        {
            var textColor = this.GetColorCompat(Resource.Color.white);
            return new List<Tab>
            {
                new Tab { Title = Localization.Inspections, Tag = InspectionsTag, TextColor = textColor, Enabled = _tabBarViewModel.CanViewInspectionsTab },
                new Tab { Title = Localization.Buildings, Tag = BuildingsTag, TextColor = textColor, Enabled = _tabBarViewModel.CanViewBuildings },
                new Tab { Title = Localization.Units, Tag = UnitsTag, TextColor = textColor, Enabled = _tabBarViewModel.CanViewUnits },
                new Tab { Title = Localization.Settings, Tag = SettingsTag, TextColor = textColor },
                new Tab { Title = Localization.Sync, Tag = SyncTag, TextColor = textColor, IconResourceId = Resource.Drawable.icSync }
            };
        }

        protected override Fragment GetFragmentForTab(Tab tab)
        {
            switch (tab.Tag)
            {
                case SyncTag:
                    // The page of the tab before stays; it is loaded again once the sync ends.
                    StartSync();
                    return null;
                case InspectionsTag:
                    _contentTabTag = tab.Tag;
                    return new InspectionsFragment();
                case BuildingsTag:
                    _contentTabTag = tab.Tag;
                    return BuildingsFragment.New();
                case UnitsTag:
                    _contentTabTag = tab.Tag;
                    return UnitListFragment.New();
                case SettingsTag:
                    _contentTabTag = tab.Tag;
                    return SettingsFragment.New();
                default:
                    return null;
            }
        }

        /// <summary>
        /// async void: errors are reported here, and the page shown is loaded again afterwards.
        /// </summary>
        async void StartSync()
        {
            if (_isSyncing)
                return;

            if (!ConnectivityHelper.IsConnectedOrConnecting(this))
            {
                Toast.MakeText(this, Localization.ConnectionRequired, ToastLength.Short).Show();
                // Posted, since a tap on the Sync tab gets here while the tab is being selected.
                new Handler(Looper.MainLooper).Post(ShowContentTab);
                return;
            }

            _isSyncing = true;
            DisableTab(SyncTag);

            _progressDialog = new ProgressDialog(this, Resource.Style.MyTheme_Dark_Dialog);
            _progressDialog.SetMessage(Localization.Syncing);
            _progressDialog.SetCancelable(false);
            _progressDialog.Show();

            try
            {
                await _homeViewModel.Sync(this);
                Toast.MakeText(this, Localization.SyncCompleted, ToastLength.Short).Show();
            }
            catch (Exception e)
            {
                if (e is MilanorBuildingException cbe && cbe.Type == ErrorType.NoConnection)
                {
                    Toast.MakeText(this, Localization.NoConnectionMessage, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(this, Localization.SyncFailed, ToastLength.Short).Show();
                    _homeViewModel.HandleException(e, "Sync from the main screen failed");
                }
            }

            _progressDialog?.Dismiss();
            _isSyncing = false;
            EnableTab(SyncTag);

            if (!IsDestroyed)
                ShowContentTab();
        }

        /// <summary>
        /// Shows the page of the last content tab again, built anew so it shows the synced data.
        /// </summary>
        void ShowContentTab()
        {
            var tab = FindTab(_contentTabTag);
            if (tab == null)
                return;

            if (FindViewById<TabLayout>(Resource.Id.tabs).SelectedTabPosition == tab.Position)
                OnTabSelected(tab);
            else
                tab.Select();
        }

        TabLayout.Tab FindTab(string tag)
        {
            var tabLayout = FindViewById<TabLayout>(Resource.Id.tabs);
            for (int i = 0; i < (tabLayout?.TabCount ?? 0); i++)
            {
                var tab = tabLayout.GetTabAt(i);
                if ((string)tab.Tag == tag)
                    return tab;
            }
            return null;
        }

        /// <summary>
        /// Sync progress may come from a background thread.
        /// </summary>
        public void Report(SyncProgress syncProgress)
        {
            RunOnUiThread(() => _progressDialog?.SetMessage(syncProgress.ToString()));
        }
    }
}
