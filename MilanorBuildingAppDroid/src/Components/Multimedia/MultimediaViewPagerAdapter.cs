/*
 * A pager adapter that builds one page per Multimedium, with a video view for videos and an image
 * view for everything else. Each page fills itself through LoadView. Each page view serves as its
 * own key object, and GetItemPosition returns PositionNone, so every NotifyDataSetChanged,
 * including the one from the Items setter, discards and rebuilds all pages.
 */
using AndroidX.ViewPager.Widget;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Milanor.Building.App.Model.Table;
using Milanor.Common.Enums;
using System.Collections.Generic;
using Java.Lang;

namespace Milanor.Building.App.Droid.Components.Multimedia
{
    public class MultimediaViewPagerAdapter : PagerAdapter
    {
        readonly Context _context;
        IList<Multimedium> _items;

        bool _doNotifyDataSetChangedOnce = false;

        public IList<Multimedium> Items
        {
            get => _items;
            set
            {
                _items = value;
                NotifyDataSetChanged();
            }
        }

        public override int Count
        {
            get
            {
                if (_doNotifyDataSetChangedOnce)
                {
                    _doNotifyDataSetChangedOnce = true;
                    NotifyDataSetChanged();
                }

                // A null list counts as zero pages.
                return Items?.Count ?? 0;
            }
        }

        public MultimediaViewPagerAdapter(Context context)
        {
            _context = context;
        }

        public override Object InstantiateItem(ViewGroup container, int position)
        {
            MultimediaViewPagerItemView view;
            var multimedium = Items[position];

            if (multimedium.Type == MultimediumType.Video)
            {
                view = new MultimediaViewPagerVideoView(_context);
            }
            else
            {
                view = new MultimediaViewPagerImageView(_context);
            }

            view.LoadView(multimedium);

            // The new page is added to the pager itself and returned as the key, so
            // IsViewFromObject only needs a reference comparison.
            var viewPager = container.JavaCast<ViewPager>();
            viewPager.AddView(view);

            return view;
        }

        public override void DestroyItem(ViewGroup container, int position, Object @object)
        {
            var viewPager = container.JavaCast<ViewPager>();
            viewPager.RemoveView(@object as View);
        }

        public override bool IsViewFromObject(View view, Object @object)
        {
            return view == @object;
        }

        public override int GetItemPosition(Object @object)
        {
            // PositionNone marks every existing page as gone, so after removals or reloads the
            // pager never reuses a view for a different item.
            return PositionNone;
        }
    }
}
