/*
 * Holds one unit tile cell and turns taps on it into handler calls or option dialogs. Enabled
 * tiles of the fixed types call the matching IUnitTileHandler method directly. Inspection tiles
 * open a dialog of continue, start-planned and create-new options built from the unit's
 * inspections. Disabled tiles open a dialog with a single OK option. The holder is the dialog's
 * option handler through both IOptionHandler interfaces, and it keeps the open dialog so the
 * callbacks can dismiss it. Before a tap, the adapter must set Tile, Handler and Enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.AppCompat.App;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.ViewModel.BuildingTiles;
using Milanor.Building.App.ViewModel.UnitTiles;
using Milanor.Building.Common.Enums;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    using Common = Milanor.Building.Common;
    internal class UnitTileViewHolder : RecyclerView.ViewHolder, View.IOnClickListener, IOptionHandler<InspectionOpenOptionType>, IOptionHandler<string>
    {
        private bool _enabled;
        /// <summary>
        /// The dialog shown most recently; both OnOptionSelected overloads dismiss it, so it must
        /// be set before any option can be chosen.
        /// </summary>
        private AlertDialog _dialog;

        public AppCompatImageView Image { get; }
        public TextView Title { get; }

        public IUnitTileHandler Handler { private get; set; }

        public UnitTile Tile { get; set; }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                // Besides dimming the cell, icon and title, the setter sets the Activated state so
                // the layout's state-based styling can react as well.
                ItemView.Alpha = value ? 0.9f : 0.7f;
                ItemView.Activated = value;
                Image.Alpha = value ? 1f : 0.5f;
                Title.Alpha = value ? 1f : 0.5f;
            }
        }

        public UnitTileViewHolder(View view) : base(view)
        {
            Image = view.FindViewById<AppCompatImageView>(Resource.Id.ImageButton);
            var indicatorImage = view.FindViewById<AppCompatImageView>(Resource.Id.IndicatorImage);
            Title = view.FindViewById<TextView>(Resource.Id.TitleLabel);

            // The pro-only label gets its text and alpha here but stays hidden.
            var proOnlyInfo = view.FindViewById<TextView>(Resource.Id.ProOnlyInfoLabel);
            proOnlyInfo.Text = Common.Translations.Localization.ProPremiumOnly;
            proOnlyInfo.Alpha = 0.5f;
            proOnlyInfo.Visibility = ViewStates.Gone;

            var comingSoonInfo = view.FindViewById<TextView>(Resource.Id.ComingSoonInfoLabel);
            // The coming-soon label pivots on its top-left corner, turns -45 degrees, and moves
            // left by medium padding plus its text size plus 2 and up by medium padding. It is
            // then hidden, so this setup only takes effect where the label is made visible again.
            comingSoonInfo.PivotX = -0f;
            comingSoonInfo.PivotY = 0f;
            comingSoonInfo.Rotation = -45;
            comingSoonInfo.Visibility = ViewStates.Visible;
            comingSoonInfo.SetX(comingSoonInfo.GetX() - (comingSoonInfo.Resources.PaddingMedium() + comingSoonInfo.TextSize + 2));
            comingSoonInfo.SetY(comingSoonInfo.GetY() - comingSoonInfo.Resources.PaddingMedium());
            comingSoonInfo.Text = Common.Translations.Localization.ComingSoon;
            comingSoonInfo.Visibility = ViewStates.Gone;

            indicatorImage.Visibility = ViewStates.Gone;

            view.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // Enabled tiles run their action; disabled tiles only explain themselves in a dialog
            // whose single OK option just closes it.
            if (Enabled)
            {
                OnTileSelected();
            }
            else
            {
                var options = new List<Views.Option<string>>
                {
                    new Option<string>
                    {
                        Value = Common.Translations.Localization.OK,
                        Title = Common.Translations.Localization.OK,
                        Description = string.Empty
                    }
                };

                ShowDisabledTileInfo(options);
            }
        }

        private void OnTileSelected()
        {
            // Each fixed tile type maps to one handler call; with no handler set, the tap does
            // nothing.
            var handler = Handler;

            switch (Tile.Type)
            {
                case TileType.Contacts:
                    handler?.OpenContactsList();
                    break;

                case TileType.DirectIssues:
                    handler?.AddDirectIssue();
                    break;

                case TileType.ToDoIssues:
                    handler?.OpenIssueList();
                    break;

                case TileType.Logbook:
                    handler?.OpenLogbook();
                    break;

                case TileType.GoBack:
                    handler?.OpenBuildingList();
                    break;

                case TileType.ShowClosedUnits:
                    handler?.ShowDisabledTiles();
                    break;

                case TileType.HideClosedUnits:
                    handler?.HideDisabledTiles();
                    break;

                case TileType.Upgrade:
                    handler?.Upgrade(Tile.Title, Tile.Description);
                    break;
                
                default:
                    // Any other type counts as an inspection tile only when it has an inspection
                    // type; without one, the tap does nothing.
                    if (Tile.InspectionType.HasValue)
                    {
                        OnInspectionTileSelected(Tile.InspectionType.Value);
                    }
                    break;
            }
        }

        private void OnInspectionTileSelected(InspectionType inspectionType, bool enabled = true)
        {
            var options = new List<Option<InspectionOpenOptionType>>();

            // The first in-progress and the first draft inspection of this tile's type decide
            // which extra options appear; a null inspection list yields neither.
            var inspectionInProgess =
                Tile.Unit.Inspections?.FirstOrDefault(i =>
                    i.FlowStatus == InspectionFlowStatus.InProgress && i.Type == Tile.InspectionType);
            var scheduledInspection =
                Tile.Unit.Inspections?.FirstOrDefault(i =>
                    i.FlowStatus == InspectionFlowStatus.Draft && i.Type == Tile.InspectionType);

            if (inspectionInProgess != null)
            {
                options.Add(new Option<InspectionOpenOptionType>
                {
                    Value = InspectionOpenOptionType.ContinueInspection,
                    Title = Common.Translations.Localization.ContinueBuildingInspectionOption,
                    Description =
                        string.Format(Common.Translations.Localization.ContinueBuildingInspectionDescription,
                            Common.Translations.EnumTranslations.GetTranslation(inspectionType),
                            $"{inspectionInProgess.StartedOn:g}"),
                    IconId = Resource.Drawable.icSync
                });
            }

            if (scheduledInspection != null)
            {
                options.Add(new Option<InspectionOpenOptionType>
                {
                    Value = InspectionOpenOptionType.StartPlannedInspection,
                    Title = Common.Translations.Localization.StartPlannedBuildingInspectionOption,
                    Description =
                        string.Format(Common.Translations.Localization.StartPlannedBuildingInspectionDescription,
                            Common.Translations.EnumTranslations.GetTranslation(inspectionType)),
                    IconId = Resource.Drawable.icTimer
                });
            }

            // Creating a new inspection is always offered and always comes last, after continue
            // and start-planned when those apply.
            options.Add(new Option<InspectionOpenOptionType>
            {
                Value = InspectionOpenOptionType.CreateNewInspection,
                Title = Common.Translations.Localization.NewBuildingInspectionOption,
                Description = string.Format(Common.Translations.Localization.NewBuildingInspectionDescription,
                    Common.Translations.EnumTranslations.GetTranslation(inspectionType)),
                IconId = Resource.Drawable.ic_plus_circle
            });

            ShowTileInfo(options);
        }

        private void ShowTileInfo(List<Option<InspectionOpenOptionType>> options = null)
        {
            // The dialog holds this holder only through a weak reference, and the result is kept
            // in _dialog so OnOptionSelected can close it.
            _dialog = new MultiOptionDialog<InspectionOpenOptionType>(new ContextThemeWrapper(ItemView.Context, Android.Resource.Style.ThemeMaterialLightDialog))
            {
                Handler = new WeakReference<IOptionHandler<InspectionOpenOptionType>>(this),
                Options = options
            }
            .SetMessage(Tile.DisabledDescription)
            .SetTitle(Tile.Title)
            .SetQuestion(Common.Translations.Localization.GenericPopoverQuestion)
            .Show();
        }

        private void ShowDisabledTileInfo(List<Option<string>> options = null)
        {
            // Same dialog setup as ShowTileInfo, but typed on string so the choice arrives at the
            // string overload of OnOptionSelected.
            _dialog = new MultiOptionDialog<string>(new ContextThemeWrapper(ItemView.Context, Android.Resource.Style.ThemeMaterialLightDialog))
            {
                Handler = new WeakReference<IOptionHandler<string>>(this),
                Options = options
            }
            .SetMessage(Tile.DisabledDescription)
            .SetTitle(Tile.Title)
            .SetQuestion(Common.Translations.Localization.GenericPopoverQuestion)
            .Show();
        }

        public void OnOptionSelected(InspectionOpenOptionType value)
        {
            // The dialog closes first, and the inspections are searched again here rather than
            // kept from when the dialog was built.
            _dialog.Dismiss();

            var inspectionInProgess =
                Tile.Unit.Inspections?.FirstOrDefault(i =>
                    i.FlowStatus == InspectionFlowStatus.InProgress && i.Type == Tile.InspectionType);
            var plannedInspection =
                Tile.Unit.Inspections?.FirstOrDefault(i =>
                    i.FlowStatus == InspectionFlowStatus.Draft && i.Type == Tile.InspectionType);

            switch (value)
            {
                case InspectionOpenOptionType.ContinueInspection:
                    // This option is offered only when an in-progress inspection existed, so
                    // reading its Id assumes the unit's inspections have not changed since.
                    Handler?.ContinueInspection(Tile.InspectionType.Value, inspectionInProgess.Id.Value);
                    break;

                case InspectionOpenOptionType.CreateNewInspection:
                    // With an inspection still in progress, the user must confirm first; answering
                    // No calls OnTileSelected again, which rebuilds and reopens the option dialog.
                    if (inspectionInProgess != null)
                    {
                        new AlertDialog.Builder(ItemView.Context, Resource.Style.AppCompat_Dialog_MinWidth)
                            .SetTitle(Common.Translations.Localization.NewBuildingInspectionOption)
                            .SetMessage($"{Common.Translations.Localization.StartBuildingInspectionAlert}\n{Common.Translations.Localization.AreYouSure}")
                            .SetPositiveButton(Common.Translations.Localization.Yes, (sender, args) =>
                            {
                                Handler?.CreateNewInspection(Tile.InspectionType.Value);
                            })
                            .SetNegativeButton(Common.Translations.Localization.No, (sender, args) =>
                            {
                                OnTileSelected();
                            })
                            .Show();
                    }
                    else
                    {
                        Handler?.CreateNewInspection(Tile.InspectionType.Value);
                    }
                    break;

                case InspectionOpenOptionType.StartPlannedInspection:
                    // Follows the same confirm-or-go-back flow; reading the planned inspection's
                    // Id relies on the option being offered only when a draft was found.
                    if (inspectionInProgess != null)
                    {
                        new AlertDialog.Builder(ItemView.Context, Resource.Style.AppCompat_Dialog_MinWidth)
                            .SetTitle(Common.Translations.Localization.StartPlannedBuildingInspectionOption)
                            .SetMessage($"{Common.Translations.Localization.StartBuildingInspectionAlert}\n{Common.Translations.Localization.AreYouSure}")
                            .SetPositiveButton(Common.Translations.Localization.Yes, (sender, args) =>
                            {
                                Handler?.StartPlannedInspection(Tile.InspectionType.Value, plannedInspection.Id.Value);
                            })
                            .SetNegativeButton(Common.Translations.Localization.No, (sender, args) =>
                            {
                                OnTileSelected();
                            })
                            .Show();
                    }
                    else
                    {
                        Handler?.StartPlannedInspection(Tile.InspectionType.Value, plannedInspection.Id.Value);
                    }

                    break;
            }
        }

        public void OnOptionSelected(string value)
        {
            // The only string option is OK, so choosing it just closes the dialog.
            _dialog.Dismiss();
        }
    }
}
