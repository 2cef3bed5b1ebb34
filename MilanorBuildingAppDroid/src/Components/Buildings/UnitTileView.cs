/*
 * Shows unit tiles as a RecyclerView grid laid over a translucent, center-cropped background
 * image. The view owns its UnitTilesAdapter, forwards the tile handler to it, and replaces the
 * adapter's tiles on request. The column count is fixed when the view is built, from orientation
 * and tablet mode.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.ViewModel.UnitTiles;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    public class UnitTileView : FrameLayout
    {
        private UnitTilesAdapter _adapter;

        private ImageView _imageView;

        private IUnitTileHandler _tileHandler;
        public IUnitTileHandler TileHandler
        {
            private get => _tileHandler;
            set
            {
                _tileHandler = value;

                // The adapter is created during construction, before any caller can set the
                // handler, so this setter is what gives the adapter the handler.
                if (_adapter != null)
                {
                    _adapter.Handler = value;
                }
            }
        }

        public List<UnitTile> Tiles
        {
            set
            {
                // A null or empty previous list makes the lifted comparison false, so only the
                // first non-empty load fades tiles in; later replacements rebind without
                // animation.
                var tilesAdded = _adapter.Tiles?.Count > 0;
                _adapter.Tiles = value;
                _adapter.NotifyDataSetChanged(!tilesAdded);
            }
        }

        public int ItemCount => _adapter.ItemCount;

        public UnitTileView(Context context) : base(context)
        {
            Initialize();
        }

        public UnitTileView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public UnitTileView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            var recyclerView = new RecyclerView(Context);

            _adapter = new UnitTilesAdapter
            {
                Handler = TileHandler
            };

            recyclerView.SetAdapter(_adapter);
            // Portrait gives 3 columns on tablets and 2 otherwise; landscape always gives 4.
            recyclerView.SetLayoutManager(new GridLayoutManager(Context,
                Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait
                    ? Context.Resources.IsTabletMode()
                        ? 3
                        : 2
                    : 4));

            AddView(_imageView = new ImageView(Context)
            {
                Alpha = 0.8f
            });
            _imageView.SetScaleType(ImageView.ScaleType.CenterCrop);
            _imageView.SetBackgroundResource(Resource.Drawable.UnitImage);
            // The grid is added after the image, so it draws on top of the background.
            AddView(recyclerView);
        }
    }
}
