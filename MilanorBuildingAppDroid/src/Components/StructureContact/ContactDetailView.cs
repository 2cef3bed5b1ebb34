/*
 * Shows one contact as a card: name, address, tappable phone and email rows, and an optional
 * photo. Initalize inflates the layout and sets styling once. After that, assigning Contact fills
 * the text rows and assigning Multimedium loads or hides the photo, so each setter refreshes only
 * its own part. Taps on the phone or email row open the dialer or a mail app through a chooser. A
 * tap on the inner layout is re-raised as a click on this view, so the host's listener receives
 * it.
 */
using System;
using Android.Content;
using Android.Net;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using BumpTech.GlideLib;
using BumpTech.GlideLib.Load.Engines;
using BumpTech.GlideLib.Requests;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Model;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    [Preserve(AllMembers = true)]
    public class ContactDetailView : FrameLayout, View.IOnClickListener
    {
        private ViewGroup _layout;
        private ImageView _photoView;
        private TextView _nameView;
        private TextView _addressView;
        private ViewGroup _phoneLayout;
        private ImageView _phoneImage;
        private TextView _phoneView;
        private ViewGroup _emailLayout;
        private ImageView _emailImage;
        private TextView _emailView;

        private Contact _contact;
        /// <summary>
        /// Setting this repopulates the text rows at once. A null value leaves the previously shown
        /// text in place, because LoadContactView does nothing on null.
        /// </summary>
        public Contact Contact
        {
            get => _contact;
            set
            {
                _contact = value;
                LoadContactView();
            }
        }

        private Multimedium _multimedium;
        /// <summary>
        /// Setting this reloads or hides the photo at once, whether or not Contact has been set.
        /// </summary>
        public Multimedium Multimedium
        {
            get => _multimedium;
            set
            {
                _multimedium = value;
                LoadMultimediumView();
            }
        }

        /// <summary>
        /// Read from resources again on each access. The same value pads all four sides of the
        /// phone and email rows.
        /// </summary>
        private int Padding => Resources.PaddingMedium();

        public ContactDetailView(Context context) : base(context)
        {
            Initalize();
        }

        public ContactDetailView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initalize();
        }

        public ContactDetailView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initalize();
        }

        /// <summary>
        /// Every constructor runs this, so the child view fields are set once construction
        /// finishes. The photo and arrow start hidden. The phone and email rows stay hidden until
        /// LoadContactView finds text for them.
        /// </summary>
        void Initalize()
        {
            var root = Inflate(Context, Resource.Layout.view_contactdetail, this);

            _layout = root.FindViewById<ViewGroup>(Resource.Id.Layout);
            _photoView = root.FindViewById<ImageView>(Resource.Id.Photo);
            _nameView = root.FindViewById<TextView>(Resource.Id.Title);
            _addressView = root.FindViewById<TextView>(Resource.Id.Address);
            _phoneLayout = root.FindViewById<ViewGroup>(Resource.Id.NumberLayout);
            _phoneImage = root.FindViewById<ImageView>(Resource.Id.NumberImage);
            _phoneView = root.FindViewById<TextView>(Resource.Id.NumberLabel);
            _emailLayout = root.FindViewById<ViewGroup>(Resource.Id.EmailLayout);
            _emailImage = root.FindViewById<ImageView>(Resource.Id.EmailImage);
            _emailView = root.FindViewById<TextView>(Resource.Id.EmailLabel);

            _photoView.Visibility = ViewStates.Gone;
            root.FindViewById(Resource.Id.Arrow).Visibility = ViewStates.Gone;

            _phoneImage.SetColorFilter(Context.GetColorCompat(Resource.Color.primary));
            _emailImage.SetColorFilter(Context.GetColorCompat(Resource.Color.primary));
            _phoneView.SetTextColor(Context.GetColorCompat(Resource.Color.primary));
            _emailView.SetTextColor(Context.GetColorCompat(Resource.Color.primary));

            _phoneLayout.Visibility = ViewStates.Gone;
            _emailLayout.Visibility = ViewStates.Gone;
            _phoneLayout.SetPadding(Padding, Padding, Padding, Padding);
            _emailLayout.SetPadding(Padding, Padding, Padding, Padding);

            // Resolving SelectableItemBackground with resolveRefs set to true yields a drawable
            // resource id, which gives both rows the theme's touch feedback.
            var tv = new TypedValue();
            Context.Theme.ResolveAttribute(Android.Resource.Attribute.SelectableItemBackground, tv, true);
            _phoneLayout.SetBackgroundResource(tv.ResourceId);
            _emailLayout.SetBackgroundResource(tv.ResourceId);
            
            // All three listeners route to OnClick, which tells the views apart by reference.
            _layout.SetOnClickListener(this);
            _phoneLayout.SetOnClickListener(this);
            _emailLayout.SetOnClickListener(this);
        }

        private void LoadContactView()
        {
            if (Contact != null)
            {
                _nameView.Text = Contact.FullName();
                _nameView.HideIfEmpty();
                _addressView.Text = Contact.Address?.ResidenceOrAddress();
                _addressView.HideIfEmpty();
                _phoneView.Text = Contact.Telephone;
                // The row is shown only when the telephone text is non-empty, so a null or empty
                // number keeps the whole row hidden, icon included.
                _phoneLayout.Visibility = string.IsNullOrEmpty(_phoneView.Text) ? ViewStates.Gone : ViewStates.Visible;
                _emailView.Text = Contact.Email;
                _emailLayout.Visibility = string.IsNullOrEmpty(_emailView.Text) ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        private void LoadMultimediumView()
        {
            try
            {
                if (_photoView != null)
                {
                    if (Multimedium?.HasFile ?? false)
                    {
                        // Uses the video snapshot path when it is non-null and the file's own path
                        // otherwise. Both Glide's memory and disk caches are skipped, so the image
                        // is read from the file on each load.
                        Glide.With(Context).Load(Multimedium.VideoSnapshotLocalFilePath ?? Multimedium.LocalFilePath).Apply(RequestOptions.SkipMemoryCacheOf(true)).Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.None)).Into(_photoView);
                        _photoView.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        _photoView.Visibility = ViewStates.Gone;
                    }
                }
            }
            catch (Java.Lang.IllegalArgumentException)
            {
                //fail silently if activity was already closed
            }
        }

        public void OnClick(View v)
        {
            // PerformClick dispatches to the listener set on this ContactDetailView itself, so a
            // host can observe taps on the card without knowing its inner layout.
            if (v == _layout)
            {
                PerformClick();
            }
            else if (v == _emailLayout)
            {
                // FromParts builds a mailto URI from the contact's address, and the chooser is
                // given an empty title. The phone branch below does the same with a tel URI and
                // the dial action.
                var intent = new Intent(Intent.ActionSendto, Android.Net.Uri.FromParts("mailto", Contact.Email, null));
                Context.StartActivity(Intent.CreateChooser(intent, ""));
            }
            else if (v == _phoneLayout)
            {
                var intent = new Intent(Intent.ActionDial, Android.Net.Uri.FromParts("tel", Contact.Telephone, null));
                Context.StartActivity(Intent.CreateChooser(intent, ""));
            }
        }
    }
}
