/*
 * Links a contact to a structure with an optional contact type, a function text and a From/To
 * period; with no Table attribute, sqlite-net names the table after the class.
 */
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table
{
    public class StructureContact : AClientServerEntity, IStructureContact
    {
        public StructureContact() : base() { }

        public StructureContactType? Type { get; set; }

        public string Function { get; set; }

        /// <summary>
        /// Both bounds are nullable, so the period may be open at either end.
        /// </summary>
        public DateTime? From { get; set; }

        public DateTime? To { get; set; }

        [ForeignKey(typeof(Contact))]
        public int ContactId { get; set; }

        [ForeignKey(typeof(Structure))]
        public int StructureId { get; set; }
    }
}
