using System;
using System.Collections.Generic;

using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;

using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Components.Structures;
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.Droid.Components.Multimedia
{
    /// <summary>
    /// Recyclingvisning för multimedia.
    /// </summary>
    public class MultimediaListView : RecyclerView, IDragHandler
    {
        #region private
        /// <summary>
        /// Beteendet för dragning.
        /// </summary>
        private ItemTouchHelper _touchHelper;
        /// <summary>
        /// Touch-beteende som tillåter hantering av dragning.
        /// </summary>
        private DragItemTouchHelperCallback _touchCallback;
        #endregion

        #region properties
        /// <summary>
        /// Adapter som hanterar multimedia-templates som skapas i visningen.
        /// </summary>
        internal MultimediaRecyclerViewAdapter MultimediaAdapter { get; private set; }

        /// <summary>
        /// Write-only. The drag callback and the adapter are switched together, so the drag gesture
        /// and the adapter's sortable state always agree.
        /// </summary>
        public bool IsSortable
        {
            set
            {
                _touchCallback.Enabled = value;

                MultimediaAdapter.IsSortable = value;
            }
        }

        /// <summary>
        /// Undersökningens lista med media.
        /// </summary>
        public List<Multimedium> Multimedia
        {
            set
            {
                if (MultimediaAdapter != null)
                {
                    MultimediaAdapter.Items = value;

                    // Without this notification the list keeps showing the items bound before.
                    MultimediaAdapter.NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// Unlike Multimedia, this does not notify the adapter, so items already on screen are not
        /// rebound here.
        /// </summary>
        public bool IsIssueMedia
        {
            set
            {
                if (MultimediaAdapter != null)
                {
                    MultimediaAdapter.IsIssueMedia = value;
                }
            }
        }
        #endregion

        #region constructors
        /// <summary>
        /// Konstruktor som skapar en dynamisk lista med media som är rörlig/omsorterbar.
        /// </summary>
        /// <param name="context">Kontekst att initiseras.</param>
        public MultimediaListView(Context context) : base(context)
        {
            // Every constructor runs Initialize, so the adapter, layout and drag helper exist
            // however the view is created.
            Initialize();
        }

        /// <summary>
        /// Konstruktor som skapar en dynamisk lista med media som hanterar förändringar i storlek.
        /// </summary>
        /// <param name="context">Kontekst för rörligt media.</param>
        /// <param name="attrs">Dynamiska attribut som kan tillämpas på rörligt media.</param>
        public MultimediaListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// Konstruktor som skapar en dynamisk lista med media som hanterar förändringar i storlek.
        /// </summary>
        /// <param name="context">Kontekst för rörligt media.</param>
        /// <param name="attrs">Dynamiska attribut som kan tillämpas på rörligt media.</param>
        /// <param name="defStyle">Definierat attribut för style.</param>
        public MultimediaListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }
        #endregion

        #region public
        /// <summary>
        /// Initierar recyclingvisningen med adapter, horisontell layout och dragbeteende.
        /// </summary>
        void Initialize()
        {
            // The adapter holds this view only through a weak reference, so the view and its
            // adapter do not keep each other alive.
            var adapter = new MultimediaRecyclerViewAdapter()
            {
                DragHandler = new WeakReference<IDragHandler>(this),
                MediaSize = this.Resources.GetDimensionPixelSize(Resource.Dimension.min_media_height)
            };

            // MultimediaAdapter must be assigned before the drag callback is built, because the
            // callback is constructed with it.
            SetAdapter(MultimediaAdapter = adapter);

            //layoutmanager
            SetLayoutManager(new LinearLayoutManager(this.Context, LinearLayoutManager.Horizontal, false));

            // Horizontal drag matches the horizontal layout manager, so items move along the list.
            _touchHelper = new ItemTouchHelper(_touchCallback = new DragItemTouchHelperCallback(MultimediaAdapter)
            {
                Orientation = Orientation.Horizontal
            });

            // Drags started through OnDrag act on this list only once the helper is attached.
            _touchHelper.AttachToRecyclerView(this);
        }

        /// <summary>
        /// Aktiverar dragfunktion med parameter som identifierar föremålet att dras.
        /// </summary>
        /// <param name="viewHolder">Container med föremålet för dragning.</param>
        public void OnDrag(ViewHolder viewHolder)
        {
            // Called through the adapter's DragHandler to start dragging the given item.
            _touchHelper?.StartDrag(viewHolder);
        }
        #endregion
    }
}
