/*
 * Header row of the contact list: a SubTitleView built in code whose text is the group key, with
 * the favorites key "*" shown as a star. The adapter never passes null here because it substitutes
 * an empty string.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;

namespace Milanor.Building.App.Droid.Components.Buildings {
    internal class ContactHeaderViewHolder : RecyclerView.ViewHolder {
        public string Title {
            set {
                ((SubTitleView) ItemView).Text = value.Equals("*") ? "★" : value;
            }
        }

        public ContactHeaderViewHolder(ViewGroup parent) : base(new SubTitleView(parent.Context)) { }
    }
}
