/*
 * Join row linking a contact to a multimedium, with an Index used for ordering.
 */
using Milanor.Building.Common.Model;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table
{
    public class ContactMultimedium : AClientServerEntity, IContactMultimedium
    {
        [ForeignKey(typeof(Contact))]
        public int ContactId { get; set; }

        [ForeignKey(typeof(Multimedium))]
        public int MultimediumId { get; set; }

        public int Index { get; set; }
    }
}
