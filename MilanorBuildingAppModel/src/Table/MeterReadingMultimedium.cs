/*
 * Join row linking a multimedium to a meter reading, with Index ordering that reading's media.
 */
using Milanor.Building.Common.Model;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table
{
    public class MeterReadingMultimedium : AClientServerEntity, IMeterReadingMultimedium
    {
        [ForeignKey(typeof(MeterReading))]
        public int MeterReadingId { get; set; }

        [ForeignKey(typeof(Multimedium))]
        public int MultimediumId { get; set; }

        public int Index { get; set; }
    }
}
