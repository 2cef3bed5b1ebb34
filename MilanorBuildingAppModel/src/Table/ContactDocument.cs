/*
 * Attaches a multimedium file to a contact, ordered by Index and carrying its own filename, label
 * and description.
 */
using Milanor.Building.Common.Model;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table
{
    public class ContactDocument : AClientServerEntity, IContactDocument
    {
        [ForeignKey(typeof(Contact))]
        public int ContactId { get; set; }

        [ForeignKey(typeof(Multimedium))]
        public int MultimediumId { get; set; }

        public int Index { get; set; }

        public string Filename { get; set; }

        public string Label { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Multimedium and MultimediumUrl are Ignore-marked, so they are not stored and stay null
        /// after a load until code fills them.
        /// </summary>
        [Ignore]
        public IMultimedium Multimedium { get; set; }

        [Ignore]
        public string MultimediumUrl { get; set; }
    }
}
