/*
 * Binds a list of building tiles to a RecyclerView. Each item shows an icon tinted when pressed
 * and a title, and it is marked selected when the tile has open inspections or maintenance tasks.
 * A refresh with animate set fades items in as they are bound, each position at most once, and the
 * handler is passed to every view holder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.RecyclerView.Widget;
using AndroidX.VectorDrawable.Graphics.Drawable;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel.BuildingTiles;

namespace Milanor.Building.App.Droid.Components.Buildings
{
	internal class TilesAdapter : RecyclerView.Adapter
	{
		public List<BuildingTile> Tiles { get; set; }

		public WeakReference<IBuildingTileHandler> Handler { private get; set; }

		/// <summary>
		/// Set by NotifyDataSetChanged and kept for all later binds until it is called again.
		/// </summary>
		private bool _animate;

		/// <summary>
		/// Highest position already faded in; only positions above it animate, so scrolling back up
		/// doesn't fade items again.
		/// </summary>
		private int _lastAnimatedPosition = -1;

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			if (_animate && position > _lastAnimatedPosition)
			{
				var animation = new AlphaAnimation(0, 1)
				{
					Duration = 700,
				};
				holder.ItemView.StartAnimation(animation);

				_lastAnimatedPosition = position;
			}

			var viewHolder = holder as TileViewHolder;

			var tile = Tiles[position];

			viewHolder.Image.SetImageDrawable(GetSelector(GetTileIcon(tile.Type), viewHolder.ItemView.Context));
			// Null inspection or task lists count as empty.
			viewHolder.ItemView.Selected = tile.OpenInspections?.Any() == true || tile.OpenMaintenanceTasks?.Any() == true;
			viewHolder.Enabled = tile.Enabled;
			viewHolder.Title.Text = tile.Title;
			viewHolder.Tile = tile;
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_icon_tile, parent, false);

			return new TileViewHolder(itemView)
			{
				Handler = Handler,
			};
		}

		/// <summary>
		/// Zero items when Tiles is null.
		/// </summary>
		public override int ItemCount => Tiles?.Count ?? 0;

		private Drawable GetSelector(int imgResource, Context context)
		{
			var stateListDrawable = new StateListDrawable();

			var icon = VectorDrawableCompat.Create(context.Resources, imgResource, context.Theme);

			// A second instance is created so the color filter on the pressed icon leaves the
			// normal icon untouched.
			var iconSelected = VectorDrawableCompat.Create(context.Resources, imgResource, context.Theme);

			iconSelected.SetColorFilter(
				new PorterDuffColorFilter(context.GetColorCompat(Resource.Color.primary), PorterDuff.Mode.SrcIn));

			stateListDrawable.AddState(new[] { Android.Resource.Attribute.StatePressed }, iconSelected);

			// The empty state set matches any state, so it must come after the pressed entry,
			// because a state list uses the first entry that matches.
			stateListDrawable.AddState(new int[]{}, icon);

			return stateListDrawable;
		}

		private static int GetTileIcon(ViewModel.BuildingTiles.TileType type)
		{
			// Looks up a drawable named "tile_" plus the lowercased type name, so a type named
			// Roof would give tile_roof, and falls back to the inspections tile icon.
			return BasicExtensions.GetDrawableResourceId("tile_" + type.ToString().ToLower(), Resource.Drawable.tile_inspections);
		}

		/// <summary>
		/// An inspection in progress takes precedence over a scheduled one; -1 means neither
		/// exists.
		/// </summary>
		private static int GetTileIndicator(Inspection inspectionInProgess, Inspection scheduledInspection)
		{
			if(inspectionInProgess != null)
				return Resource.Drawable.ic_edit_24dp;

			if (scheduledInspection != null)
				return Resource.Drawable.ic_watch_later_white_24dp;

			return -1;
		}

		/// <summary>
		/// Hides the base method to record whether binds after this refresh should fade in.
		/// </summary>
		public void NotifyDataSetChanged(bool animate = false)
		{
			_animate = animate;

			base.NotifyDataSetChanged();
		}
	}
}
