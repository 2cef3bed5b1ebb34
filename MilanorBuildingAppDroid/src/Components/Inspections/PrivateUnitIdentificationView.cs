/*
 * A framed view showing a private unit's label and a photo, built from an inflated layout. Its
 * properties are write-only and forward values to the inflated text view and photo view. Each
 * constructor runs Initialize, so those child views exist before any setter is used. The photo
 * view is turned off at creation, and nothing here turns it back on.
 */
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.Util;
using Android.Views;
using Android.Runtime;
using Android.Widget;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Droid.Components.Inspections;
using Milanor.Building.Common.Extensions;
using Milanor.Building.App.Droid.Components.Multimedia;
using System;

namespace Milanor.Building.App.Droid.Components.Inspections
{
    public class PrivateUnitIdentificationView : FrameLayout
    {
        MultimediumView _photoView;
        
        TextView _textView;

        public Structure PrivateUnitStructure
        {
            // A null structure clears the text.
            set => _textView.Text = value?.Label;
        }

        public Multimedium Multimedium {
            set => _photoView.SetImage(value);
        }

        public WeakReference<IMultimediumHandler> MultimediumHandler
        {
            // Passes the handler on as a weak reference, so this view does not keep it alive.
            set => _photoView.MultimediumHandler = value;
        }

        public PrivateUnitIdentificationView(Context context) : base(context)
        {
            Initialize();
        }

        public PrivateUnitIdentificationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public PrivateUnitIdentificationView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public PrivateUnitIdentificationView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        void Initialize()
        {
            // The layout is inflated with no parent and then added by hand. Layout parameters on
            // its root therefore come from this FrameLayout's defaults.
            var view = View.Inflate(Context, Resource.Layout.private_unit_identification, null);

            _photoView = view.FindViewById<MultimediumView>(Resource.Id.image_iconview);
            _textView = view.FindViewById<TextView>(Resource.Id.address_textview);

            _photoView.Enabled = false;

            AddView(view);
        }
    }
}
