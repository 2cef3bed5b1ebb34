/*
 * Shows building tiles in a RecyclerView grid. OnCreateViewHolder inflates a tile layout and hands
 * each BuildingTileViewHolder the weak handler reference. OnBindViewHolder copies one BuildingTile
 * from Tiles into that holder: a pressable icon, the selected and enabled states, the title, and
 * the tile itself. Callers replace Tiles and then call the NotifyDataSetChanged overload, which
 * decides whether the next bind pass fades tiles in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Views.Animations;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel.BuildingTiles;
using Milanor.Building.Common.Enums;
using VectorDrawableCompat = AndroidX.VectorDrawable.Graphics.Drawable.VectorDrawableCompat;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    internal class BuildingTilesAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Highest position faded in so far, starting at -1 so position 0 qualifies. It is never
        /// reset, so each position animates at most once; after 0 to 5 have faded in, rebinding 3
        /// shows it without animation.
        /// </summary>
        private int _lastAnimatedPosition = -1;

        private bool _animate;

        public List<BuildingTile> Tiles { get; set; }

        /// <summary>
        /// Only the setter is public; the reference is passed unchanged to each view holder as it
        /// is created.
        /// </summary>
        public WeakReference<IBuildingTileHandler> Handler { private get; set; }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (_animate)
            {
                // Only positions past the last animated one fade in, so scrolling back over bound
                // tiles does not replay the 700 ms alpha ramp.
                if (position > _lastAnimatedPosition)
                {
                    var view = holder.ItemView;
                    var animation = new AlphaAnimation(0.0f, 1.0f) { Duration = 700 };
                    view.StartAnimation(animation);
                    _lastAnimatedPosition = position;
                }
            }

            var viewHolder = holder as BuildingTileViewHolder;

            var tile = Tiles[position];

            viewHolder.Image.SetImageDrawable(GetSelector(GetTileIcon(tile.Type), viewHolder.ItemView.Context));

            // The selected state marks tiles with open inspections or open maintenance tasks; a
            // null list counts the same as an empty one.
            viewHolder.ItemView.Selected = tile.OpenInspections?.Any() == true || tile.OpenMaintenanceTasks?.Any() == true;
            viewHolder.Enabled = tile.Enabled;
            viewHolder.Title.Text = tile.Title;

            viewHolder.Tile = tile;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new BuildingTileViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.BuildingTileItem, parent, false))
            {
                Handler = Handler
            };
        }

        public override int ItemCount => Tiles?.Count ?? 0;

        /// <summary>
        /// Builds two separate drawables from the same vector resource so tinting the pressed copy
        /// leaves the normal copy unchanged.
        /// </summary>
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

            sld.AddState(new[] { Android.Resource.Attribute.StatePressed } , onTileDrawable);
            // StateListDrawable uses the first state set that matches, and an empty set matches
            // every state, so this fallback must come after the pressed entry.
            sld.AddState(new int[] { }, tileDrawable);

            return sld;
        }

        private static int GetTileIcon(TileType type)
        {
            // The resource name is derived from the enum name, so TileType.Contacts looks up
            // "tile_contacts"; tile_document is passed to the lookup as the second argument.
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
        /// Stores the animation flag for the coming bind pass and then asks the base adapter to
        /// rebind every item; calling it with no argument turns animation off.
        /// </summary>
        public void NotifyDataSetChanged(bool animate = false)
        {
            _animate = animate;
            base.NotifyDataSetChanged();
        }
    }
}
