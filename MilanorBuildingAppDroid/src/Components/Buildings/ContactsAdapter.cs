/*
 * Flattens a contact list into one RecyclerView list of group headers and contacts, and supplies
 * the fast-scroll bubble text. SetContactGroups keys each contact: favorites get "*", names
 * starting with a digit get "#", and the rest get their upper-cased first letter. It orders the
 * groups with ContactComparer and writes each key followed by its contacts into _objects. Later
 * calls tell rows apart by the runtime type of each entry: strings are headers, contacts are rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BumpTech.GlideLib;
using BumpTech.GlideLib.Load.Engines;
using BumpTech.GlideLib.Requests;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model;

namespace Milanor.Building.App.Droid.Components.Buildings {
    internal class ContactsAdapter : RecyclerView.Adapter, FastScrollView.IScrollTextHandler {
        private const int ContactViewType = 0;
        private const int ContactHeaderViewType = 1;

        public WeakReference<IContactHandler> Handler { get; set; }

        /// <summary>
        /// Mixed list of header strings and ContactWithMultimedium items; null until the first
        /// SetContactGroups call, and ItemCount reports zero until then.
        /// </summary>
        private List<object> _objects;

        public void SetContactGroups(IEnumerable<ContactWithMultimedium> contacts) {
            // Replaces the whole list; the caller has to call NotifyDataSetChanged afterwards.
            _objects = new List<object>();

            // A favorite is listed only under "*", never under its letter. ToLookup keeps contacts
            // in their incoming order within a group, and the groups are then sorted; for example
            // Bob, Alice (favorite) and "2nd Floor Office" give groups "*", "#", "B".
            IOrderedEnumerable<IGrouping<string, ContactWithMultimedium>> list = contacts
                .ToLookup(c => c.Favorite ? "*" : GetIndexCharFromString(c.FullName()))
                .OrderBy(g => g.Key, new ContactComparer());

            foreach (var group in list) {
                // A blank name yields a null key, which is stored as an empty header so it is
                // still a string and therefore still a header row.
                _objects.Add(group.Key ?? string.Empty);
                _objects.AddRange(group.ToList());
            }
        }

        private static string GetIndexCharFromString(string text) {
            text = text.Trim();
            // Blank names get null; any character char.IsNumber accepts, not only 0 to 9, maps to
            // "#".
            if (string.IsNullOrWhiteSpace(text)) return null;
            char firstChar = text[0];
            if (char.IsNumber(firstChar)) return "#";
            return firstChar.ToString().ToUpper();
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) {
            object item = _objects[position];

            if (item is ContactWithMultimedium contact) {
                var viewHolder = (ContactViewHolder) holder;
                viewHolder.SetContact(contact);
            }
            else if (item is string text) {
                var viewHolder = (ContactHeaderViewHolder) holder;
                viewHolder.Title = text;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) {
            // Every row shares the adapter's weak handler reference, so Handler must be set before
            // rows are created.
            if (viewType == ContactViewType) {
                var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ContactListRow, parent, false);
                return new ContactViewHolder(view) {
                    Handler = Handler,
                };
            }
            else if (viewType == ContactHeaderViewType) {
                return new ContactHeaderViewHolder(parent);
            }

            // Only the two view types returned by GetItemViewType reach this method.
            throw new Exception("Unknown View Type at ContactsAdapter.");
        }

        public override int GetItemViewType(int position) {
            object item = _objects[position];
            return item switch {
                ContactWithMultimedium => ContactViewType,
                string => ContactHeaderViewType,
                _ => throw new Exception("Unknown Item Type at ContactsAdapter."),
            };
        }

        public override int ItemCount => _objects?.Count ?? 0;

        /// <summary>
        /// For a contact the key is recomputed with the same rules as in SetContactGroups, so the
        /// bubble matches the row's header, although a favorite shows "*" instead of the star drawn
        /// in the header. An empty header key yields null.
        /// </summary>
        public string GetScrollTextForItem(int pos) {
            object item = _objects[pos];
            string text = null;
            if (item is ContactWithMultimedium contact) text = contact.Favorite ? "*" : GetIndexCharFromString(contact.FullName());
            else if (item is string itemText) text = itemText;
            return string.IsNullOrEmpty(text) ? null : text[0].ToString();
        }
    }
}
