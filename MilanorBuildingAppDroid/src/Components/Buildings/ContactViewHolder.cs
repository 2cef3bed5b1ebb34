/*
 * Binds one contact row (photo, name, functions, phone and email) and forwards taps to the handler
 * with the bound contact id. The constructor looks up the child views once and fixes the row's
 * static layout. The adapter calls SetContact on each bind, and it overwrites every field, so a
 * recycled row keeps nothing from its previous contact. OnClick uses the id stored by the latest
 * SetContact call.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BumpTech.GlideLib;
using BumpTech.GlideLib.Load.Engines;
using BumpTech.GlideLib.Requests;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model;

namespace Milanor.Building.App.Droid.Components.Buildings {
    internal class ContactViewHolder : RecyclerView.ViewHolder, View.IOnClickListener {
        private readonly ImageView _photoView;
        private readonly TextView _nameView;
        private readonly TextView _functionView;
        private readonly ViewGroup _phoneLayout;
        private readonly ViewGroup _emailLayout;
        private readonly TextView _phoneView;
        private readonly TextView _emailView;

        /// <summary>
        /// Passed to the handler unchecked, even when null; the fragment ignores a null id.
        /// </summary>
        private int? _contactId;

        public WeakReference<IContactHandler> Handler { get; set; }

        public ContactViewHolder(View view) : base(view) {
            _photoView = view.FindViewById<ImageView>(Resource.Id.multimedium_photo);
            _nameView = view.FindViewById<TextView>(Resource.Id.contact_name);
            _functionView = view.FindViewById<TextView>(Resource.Id.contact_function);
            _phoneLayout = view.FindViewById<ViewGroup>(Resource.Id.contact_phone_layout);
            _emailLayout = view.FindViewById<ViewGroup>(Resource.Id.contact_email_layout);
            _phoneView = view.FindViewById<TextView>(Resource.Id.contact_phone);
            _emailView = view.FindViewById<TextView>(Resource.Id.contact_email);

            // The photo view is always used and the generic photo icon hidden; the contact icon
            // area appears only in tablet mode.
            _photoView.Visibility = ViewStates.Visible;
            view.FindViewById(Resource.Id.photo_icon).Visibility = ViewStates.Gone;

            var isTabletMode = ItemView.Context.Resources.IsTabletMode();
            view.FindViewById(Resource.Id.contact_icon_layout).Visibility = isTabletMode ? ViewStates.Visible : ViewStates.Gone;

            ItemView.SetOnClickListener(this);
        }

#pragma warning disable 612
        /// <summary>
        /// Glide skips both the memory and the disk cache, so the image at MultimediumPath is
        /// fetched again on every bind. While it loads, a round drawable with the contact's
        /// initials in the primary color is shown, and the loaded image is cropped to a circle.
        /// </summary>
        public void SetContact(ContactWithMultimedium contact) {
            _contactId = contact.Id;
            Glide.With(ItemView.Context)
                .Load(contact.MultimediumPath)
                .Apply(RequestOptions.SkipMemoryCacheOf(true))
                .Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.None))
                .Apply(RequestOptions.CircleCropTransform())
                .Apply(RequestOptions.PlaceholderOf(TextDrawable.Builder().BuildRound(
                        GetInitials(contact),
                        ItemView.Context.GetColorCompat(Resource.Color.primary))
                )).Into(_photoView);

            _nameView.Text = contact.FullName();
            _functionView.Text = string.Join(", ", contact.Functions);

            _phoneView.Text = contact.Telephone;
            _emailView.Text = contact.Email;

            // Each contact line is hidden when its text is blank, so a contact without phone or
            // email takes no row space.
            _phoneLayout.Visibility = string.IsNullOrWhiteSpace(_phoneView.Text) ? ViewStates.Gone : ViewStates.Visible;
            _emailLayout.Visibility = string.IsNullOrWhiteSpace(_emailView.Text) ? ViewStates.Gone : ViewStates.Visible;
        }

        public void OnClick(View v) {
            // If no handler was set, or the object behind the weak reference is gone, the tap is
            // dropped.
            Handler?.TryGetTarget()?.OnContactSelected(_contactId);
        }

        private static string GetInitials(IContact contact) {
            // Takes the first character of the first two parts split on single spaces: "Anna Maria
            // Rossi" gives "AM". "Anna  Rossi" with two spaces splits into "Anna", "" and "Rossi",
            // so only "A" comes back, and a one-word name also gives one letter.
            var nameParts = contact.FullName().Split(' ');
            var firstInitial = nameParts.Length >= 1 && !string.IsNullOrEmpty(nameParts[0]) ? nameParts[0][0].ToString() : "";
            var secondInitial = nameParts.Length > 1 && !string.IsNullOrEmpty(nameParts[1]) ? nameParts[1][0].ToString() : "";
            return firstInitial + secondInitial;
        }
    }
}
