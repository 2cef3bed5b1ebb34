using System;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.ViewModel.BuildingTiles;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    /// <summary>
    /// One tile of the building tile list (BuildingTileItem). A tap on an enabled tile runs its
    /// action through the handler; a disabled tile tells why it is not available.
    /// </summary>
    internal class BuildingTileViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        /// <summary>
        /// Backing field for Enabled; the setter also restyles the tile.
        /// </summary>
        private bool _enabled;

        public AppCompatImageView Image { get; }
        public TextView Title { get; }
        /// <summary>
        /// Held weakly, so a recycled holder does not keep the handler alive.
        /// </summary>
        public WeakReference<IBuildingTileHandler> Handler { private get; set; }
        public BuildingTile Tile { get; set; }

        /// <summary>
        /// A disabled tile is dimmed but stays clickable, so its description can be shown.
        /// </summary>
        public bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                // Enabled tiles use alpha 0.9 with a full-alpha image and title. Disabled tiles
                // use 0.7 with 0.5 for the image and title.
                ItemView.Alpha = value ? 0.9f : 0.7f;
                // Activated follows Enabled, so state-list drawables of the tile can tell the two
                // apart.
                ItemView.Activated = value;
                Image.Alpha = value ? 1f : 0.5f;
                Title.Alpha = value ? 1f : 0.5f;
            }
        }

        public BuildingTileViewHolder(View view) : base(view)
        {
            Image = view.FindViewById<AppCompatImageView>(Resource.Id.ImageButton);
            Title = view.FindViewById<TextView>(Resource.Id.TitleLabel);

            // This holder never shows these labels. All three are hidden whatever tile is bound.
            var proOnlyInfo = view.FindViewById<TextView>(Resource.Id.ProOnlyInfoLabel);
            proOnlyInfo.Text = Localization.ProPremiumOnly;
            proOnlyInfo.Visibility = ViewStates.Gone;
            view.FindViewById(Resource.Id.ComingSoonInfoLabel).Visibility = ViewStates.Gone;
            view.FindViewById(Resource.Id.IndicatorImage).Visibility = ViewStates.Gone;

            // The listener is set on the whole item view, so disabled tiles still reach OnClick.
            view.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // A tap before a tile is bound is ignored.
            if (Tile == null) return;

            if (!Enabled)
            {
                new AlertDialog.Builder(ItemView.Context)
                    .SetTitle(Tile.Title)
                    .SetMessage(Tile.DisabledDescription)
                    .SetPositiveButton(Localization.OK, (sender, args) => { })
                    .Show();
                return;
            }

            // The handler can be gone; the tap then does nothing.
            var handler = Handler?.TryGetTarget();
            // A type without its own case falls through to the inspection branch.
            switch (Tile.Type)
            {
                case TileType.Contacts: handler?.OpenContactsList(); break;
                case TileType.AddDirectIssue: handler?.AddDirectIssue(); break;
                case TileType.Issues: handler?.OpenIssueList(); break;
                case TileType.ViewLogbook: handler?.OpenLogbook(); break;
                case TileType.Documents: handler?.OpenDocumentsList(); break;
                case TileType.BuildingList: handler?.OpenBuildingList(); break;
                case TileType.UnitList: handler?.OpenUnitList(); break;
                case TileType.ShowDisabledTiles: handler?.ShowDisabledTiles(); break;
                case TileType.HideDisabledTiles: handler?.HideDisabledTiles(); break;
                case TileType.Upgrade: handler?.Upgrade(Tile.Title, Tile.Description); break;
                default:
                    // A tile with no inspection type does nothing on tap.
                    if (Tile.InspectionType == null) break;
                    // An inspection in progress is continued, else a planned one is started, else
                    // a new one is made.
                    var inspectionType = Tile.InspectionType.Value;
                    if (Tile.InspectionInProgress() is { } inProgress)
                        handler?.ContinueInspection(inspectionType, inProgress.Id.Value);
                    else if (Tile.ScheduledInspection() is { } scheduled)
                        handler?.StartPlannedInspection(inspectionType, scheduled.Id.Value);
                    else
                        handler?.CreateNewInspection(inspectionType);
                    break;
            }
        }
    }
}
