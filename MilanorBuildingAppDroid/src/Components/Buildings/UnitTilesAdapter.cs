/*
 * Shows unit tiles in a RecyclerView grid. OnCreateViewHolder inflates the same tile layout used
 * for buildings and hands each UnitTileViewHolder the handler. OnBindViewHolder copies one
 * UnitTile into that holder: a pressable icon, the indicator, the enabled state and the title.
 * UnitTileView replaces Tiles and calls the NotifyDataSetChanged overload, which decides whether
 * the next bind pass fades tiles in.
 */
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Views.Animations;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel.BuildingTiles;
using Milanor.Building.App.ViewModel.UnitTiles;
using Milanor.Building.Common.Enums;
using VectorDrawableCompat = AndroidX.VectorDrawable.Graphics.Drawable.VectorDrawableCompat;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    internal class UnitTilesAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Highest position faded in so far, starting at -1 so position 0 qualifies; never reset,
        /// so each position animates at most once.
        /// </summary>
        private int _lastAnimatedPosition = -1;

        private bool _animate;

        public List<UnitTile> Tiles { get; set; }

        public IUnitTileHandler Handler { private get; set; }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (_animate)
            {
                // Rebinding a position at or below the last animated one, such as when scrolling
                // back, shows it at once with no 700 ms fade.
                if (position > _lastAnimatedPosition)
                {
                    var view = holder.ItemView;
                    var animation = new AlphaAnimation(0.0f, 1.0f) { Duration = 700 };
                    view.StartAnimation(animation);
                    _lastAnimatedPosition = position;
                }
            }

            var viewHolder = holder as UnitTileViewHolder;

            var tile = Tiles[position];

            viewHolder.Image.SetImageDrawable(GetSelector(GetTileIcon(tile.Type), viewHolder.ItemView.Context));

            // The selected state follows the tile's indicator flag, read through the ITile
            // interface.
            viewHolder.ItemView.Selected = ((ITile)tile).HasIndicator;
            viewHolder.Enabled = tile.Enabled;
            viewHolder.Title.Text = tile.Title;

            viewHolder.Tile = tile;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The handler is copied when the holder is created, so it must already be set on the
            // adapter by then.
            return new UnitTileViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.BuildingTileItem, parent, false))
            {
                Handler = Handler
            };
        }

        public override int ItemCount => Tiles?.Count ?? 0;

        private Drawable GetSelector(int imgResource, Android.Content.Context context)
        {
            var sld = new StateListDrawable();

            //inactive
            var tileDrawable = VectorDrawableCompat.Create(context.Resources,
                    imgResource, context.Theme);

            //active
            var onTileDrawable = VectorDrawableCompat.Create(context.Resources,
                    imgResource, context.Theme);

            onTileDrawable.SetColorFilter(new PorterDuffColorFilter(context.GetColorCompat(Resource.Color.dark_color), PorterDuff.Mode.SrcIn));

            sld.AddState(new[] { Android.Resource.Attribute.StatePressed }, onTileDrawable);
            // The empty state set matches every state, so it must follow the pressed entry for the
            // dark tint to show while pressed.
            sld.AddState(new int[] { }, tileDrawable);

            return sld;
        }

        private static int GetTileIcon(TileType type)
        {
            return ($"tile_{type.ToString().ToLower()}").GetDrawableResourceId(Resource.Drawable.tile_document);
        }

        private static int GetTileIndicator(Inspection inspectionInProgess, Inspection scheduledInspection)
        {
            if (inspectionInProgess != null)
            {
                return Resource.Drawable.abc_ic_star_half_black_48dp;
            }

            if (scheduledInspection != null)
            {
                return Resource.Drawable.abc_ic_search_api_material;
            }

            return -1;
        }

        /// <summary>
        /// Called with no argument, it turns animation off; UnitTileView passes true only for the
        /// first non-empty tile list.
        /// </summary>
        public void NotifyDataSetChanged(bool animate = false)
        {
            _animate = animate;
            base.NotifyDataSetChanged();
        }
    }
}
