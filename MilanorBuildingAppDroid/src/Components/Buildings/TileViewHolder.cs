/*
 * Shows a grid of building tiles and handles taps on each tile. BuildingTileView places a
 * RecyclerView with a grid layout over a dimmed background image and passes tile lists and the
 * handler reference on to its TilesAdapter. A TileViewHolder turns a tap into a direct call on the
 * IBuildingTileHandler, a chooser dialog of inspection options, or an information dialog for
 * disabled tiles. Handlers are held through WeakReference, so calls are skipped once the target is
 * gone, and dialog results come back through the holder's two IOptionHandler implementations.
 */
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel.BuildingTiles;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using System;
using System.Collections.Generic;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    public class BuildingTileView : Android.Widget.FrameLayout
    {
        private TilesAdapter _adapter;
        private ImageView _imageView;
        private WeakReference<IBuildingTileHandler> _tileHandler;
        /// <summary>
        /// Initialize gives the adapter a null handler because this field is not yet set then, so a
        /// handler reaches the adapter only through this setter.
        /// </summary>
        public WeakReference<IBuildingTileHandler> TileHandler { private get => _tileHandler; set { _tileHandler = value; if (_adapter != null) _adapter.Handler = value; } }

        public List<BuildingTile> Tiles
        {
            set
            {
                // This is true only when the adapter already held at least one tile, and a null
                // list makes the lifted comparison false. So the first fill passes true to
                // NotifyDataSetChanged, while replacing a list of, say, 5 tiles passes false.
                var wasUpdate = _adapter.Tiles?.Count > 0;
                _adapter.Tiles = value;
                _adapter.NotifyDataSetChanged(!wasUpdate);
            }
        }

        public int ItemCount => _adapter.ItemCount;

        public BuildingTileView(Android.Content.Context context) : base(context) => Initialize();

        public BuildingTileView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) => Initialize();

        public BuildingTileView(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) => Initialize();

        private void Initialize()
        {
            var recyclerView = new AndroidX.RecyclerView.Widget.RecyclerView(Context);
            _adapter = new TilesAdapter()
            {
                Handler = TileHandler
            };
            recyclerView.SetAdapter(_adapter);
            // Portrait gives 3 columns on tablets and 2 otherwise, and any other orientation gives
            // 4. The count is fixed when the view is built, so a rotation changes it only if the
            // view is recreated.
            var numOfColumns = Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait ?
                Context.Resources.IsTabletMode() ? 3 : 2 :
                4;
            recyclerView.SetLayoutManager(new GridLayoutManager(Context, numOfColumns));
            // The image is added before the RecyclerView, so in the FrameLayout it sits under the
            // tiles, at 0.8 alpha.
            AddView(_imageView = new ImageView(Context) { Alpha = 0.8f });
            _imageView.SetScaleType(Android.Widget.ImageView.ScaleType.CenterCrop);
            _imageView.SetBackgroundResource(Resource.Drawable.background_activity);
            AddView(recyclerView);
        }
    }

    internal class TileViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder, View.IOnClickListener, IOptionHandler<InspectionOpenOptionType>, IOptionHandler<string>
    {
        private bool _enabled;
        /// <summary>
        /// Holds the dialog shown last for this tile so OnOptionSelected can dismiss it; each
        /// ShowTileInfo or ShowDisabledTileInfo call replaces it.
        /// </summary>
        private AlertDialog _dialog;
        public AppCompatImageView Image { get; }
        public TextView Title { get; }
        public WeakReference<IBuildingTileHandler> Handler { private get; set; }
        public BuildingTile Tile { get; set; }
        /// <summary>
        /// Setting this also restyles the tile. Enabled gives item alpha 0.9, full-opacity image
        /// and title, and marks the item activated. Disabled gives 0.7, with image and title at
        /// 0.5. OnClick reads it to choose between opening the tile and showing the disabled-tile
        /// dialog.
        /// </summary>
        public bool Enabled
        { get => _enabled; set { _enabled = value; ItemView.Alpha = value ? 0.9f : 0.7f; ItemView.Activated = value; Image.Alpha = value ? 1f : 0.5f; Title.Alpha = value ? 1f : 0.5f; } }

        public TileViewHolder(View view) : base(view)
        {
            Image = view.FindViewById<AppCompatImageView>(Resource.Id.Image);
            var loader = view.FindViewById<AppCompatImageView>(Resource.Id.loader);
            Title = view.FindViewById<TextView>(Resource.Id.title);
            var proPremiumNotice = view.FindViewById<TextView>(Resource.Id.pro_premium_notice);
            var comingSoonNotice = view.FindViewById<TextView>(Resource.Id.coming_notice);

            proPremiumNotice.Text = Localization.ProPremiumOnly;
            proPremiumNotice.Alpha = 0.5f;
            proPremiumNotice.Visibility = ViewStates.Gone;
            // The coming-soon ribbon is rotated -45 degrees about its top-left corner and pulled
            // up and left to lie across the tile corner, then left hidden like the pro/premium
            // notice.
            comingSoonNotice.PivotX = -1 * 0f;
            comingSoonNotice.PivotY = 0f;
            comingSoonNotice.Rotation = -45;
            comingSoonNotice.Visibility = ViewStates.Visible;
            // For example, with a medium padding of 16 and a text size of 14, X moves left by 16 +
            // 14 + 2 = 32 and Y moves up by 16.
            comingSoonNotice.SetX(comingSoonNotice.GetX() - (comingSoonNotice.Resources.PaddingMedium() + comingSoonNotice.TextSize + 2));
            comingSoonNotice.SetY(comingSoonNotice.GetY() - comingSoonNotice.Resources.PaddingMedium());
            comingSoonNotice.Text = Localization.ComingSoon;
            comingSoonNotice.Visibility = ViewStates.Gone;
            loader.Visibility = ViewStates.Gone;
            view.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            if (Enabled)
            {
                OnTileSelected();
            }
            else
            {
                // A disabled tile gets a dialog with a single OK option, whose selection only
                // dismisses it through OnOptionSelected(string).
                var options = new List<Option<string>> { new Option<string> { Value = Localization.OK, Title = Localization.OK, Description = string.Empty } };
                ShowDisabledTileInfo(options);
            }
        }

        private void OnTileSelected()
        {
            // Resolved once per tap. If no handler was set or its target has been collected, every
            // navigation case below does nothing.
            var handler = Handler?.TryGetTarget();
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
                // Tiles of any other type open the inspection chooser only when they carry an
                // InspectionType; otherwise the tap is ignored.
                default:
                    if (Tile.InspectionType != null)
                        OnInspectionTileSelected(Tile.InspectionType.Value);
                    break;
            }
        }

        private void OnInspectionTileSelected(InspectionType inspectionType, bool enabled = true)
        {
            // Builds one to three options in a fixed order. Continue comes first if an inspection
            // is in progress, then start planned if one is scheduled, and create new is always
            // added last.
            var options = new List<Option<InspectionOpenOptionType>>();
            // The continue description formats the start time in the current culture's general
            // short date and time pattern, or uses an empty string when StartedOn is null.
            if (Tile.InspectionInProgress() != null)
            {
                options.Add(new Option<InspectionOpenOptionType>
                {
                    Value = InspectionOpenOptionType.ContinueInspection,
                    Title = Localization.ContinueBuildingInspectionOption,
                    Description = string.Format(Localization.ContinueBuildingInspectionDescription, inspectionType.GetTranslation(), Tile.InspectionInProgress().StartedOn?.ToString("g") ?? ""),
                    IconId = Resource.Drawable.ic_edit_24dp
                });
            }
            if (Tile.ScheduledInspection() != null)
            {
                options.Add(new Option<InspectionOpenOptionType>
                {
                    Value = InspectionOpenOptionType.StartPlannedInspection,
                    Title = Localization.StartPlannedBuildingInspectionOption,
                    Description = string.Format(Localization.StartPlannedBuildingInspectionDescription, inspectionType.GetTranslation()),
                    IconId = Resource.Drawable.ic_watch_later_white_24dp
                });
            }
            options.Add(new Option<InspectionOpenOptionType>
            {
                Value = InspectionOpenOptionType.CreateNewInspection,
                Title = Localization.NewBuildingInspectionOption,
                Description = string.Format(Localization.NewBuildingInspectionDescription, inspectionType.GetTranslation()),
                IconId = Resource.Drawable.ic_add_24dp
            });

            ShowTileInfo(options);
        }
        /// <summary>
        /// The chooser registers this holder through a weak reference, so the picked value comes
        /// back to OnOptionSelected(InspectionOpenOptionType). Its message is the tile's
        /// DisabledDescription and its title is the tile title.
        /// </summary>
        private void ShowTileInfo(List<Option<InspectionOpenOptionType>> options = null)
            => _dialog = new MultiOptionDialog<InspectionOpenOptionType>(new ContextThemeWrapper(ItemView.Context, Android.Resource.Style.ThemeMaterialLightDialog))
            {
                Handler = new WeakReference<IOptionHandler<InspectionOpenOptionType>>(this),
                Options = options
            }.SetMessage(Tile.DisabledDescription).SetTitle(Tile.Title)
                .SetQuestion(Localization.GenericPopoverQuestion)
                .Show();

        private void ShowDisabledTileInfo(List<Option<string>> options = null)
            => _dialog = new MultiOptionDialog<string>(new ContextThemeWrapper(ItemView.Context, Android.Resource.Style.ThemeMaterialLightDialog))
            {
                Handler = new WeakReference<IOptionHandler<string>>(this),
                Options = options
            }.SetMessage(Tile.DisabledDescription).SetTitle(Tile.Title)
                .SetQuestion(Localization.GenericPopoverQuestion)
                .Show();

        public void OnOptionSelected(InspectionOpenOptionType value)
        {
            // The chooser is closed before acting, so a confirmation dialog below does not stack
            // on top of it.
            _dialog.Dismiss();
            switch (value)
            {
                case InspectionOpenOptionType.ContinueInspection:
                    // This option is offered only when InspectionInProgress returned non-null, and
                    // its Id is read with .Value, so that inspection must carry an Id.
                    Handler?.TryGetTarget()?.ContinueInspection(Tile.InspectionType.Value, Tile.InspectionInProgress().Id.Value);
                    break;
                case InspectionOpenOptionType.CreateNewInspection:
                    // With an inspection already in progress the user must confirm. Yes creates
                    // the new inspection, and No calls OnTileSelected again, which rebuilds and
                    // reshows the chooser.
                    if (Tile.InspectionInProgress() != null)
                    {
                        new AlertDialog.Builder(ItemView.Context, Resource.Style.CustomAlertDialogStyle)
                            .SetTitle(Localization.NewBuildingInspectionOption)
                            .SetMessage(Localization.StartBuildingInspectionAlert + "\n" + Localization.AreYouSure)
                            .SetPositiveButton(Localization.Yes, (sender, args) => Handler?.TryGetTarget()?.CreateNewInspection(Tile.InspectionType.Value))
                            .SetNegativeButton(Localization.No, (sender, args) => OnTileSelected()).Show();
                    }
                    else
                        Handler?.TryGetTarget()?.CreateNewInspection(Tile.InspectionType.Value);
                    break;
                case InspectionOpenOptionType.StartPlannedInspection:
                    // Same confirmation as above. The planned inspection's Id comes from
                    // ScheduledInspection, which was non-null when this option was offered.
                    if (Tile.InspectionInProgress() != null)
                    {
                        new AlertDialog.Builder(ItemView.Context, Resource.Style.CustomAlertDialogStyle)
                            .SetTitle(Localization.StartPlannedBuildingInspectionOption)
                            .SetMessage(Localization.StartBuildingInspectionAlert + "\n" + Localization.AreYouSure)
                            .SetPositiveButton(Localization.Yes, (sender, args) => Handler?.TryGetTarget()?.StartPlannedInspection(Tile.InspectionType.Value, Tile.ScheduledInspection().Id.Value))
                            .SetNegativeButton(Localization.No, (sender, args) => OnTileSelected()).Show();
                    }
                    else
                        Handler?.TryGetTarget()?.StartPlannedInspection(Tile.InspectionType.Value, Tile.ScheduledInspection().Id.Value);
                    break;
            }
        }

        public void OnOptionSelected(string value)
        {
            // The only string option is the OK of the disabled-tile dialog, so any value just
            // closes the dialog.
            _dialog.Dismiss();
        }
    }
}
