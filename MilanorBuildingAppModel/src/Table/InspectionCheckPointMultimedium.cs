/*
 * Join row linking a multimedium to an inspection check point, with Index ordering the media of
 * that point.
 */
using Milanor.Building.Common.Model;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table
{
    public class InspectionCheckPointMultimedium : AClientServerEntity, IInspectionCheckPointMultimedium
    {
        [ForeignKey(typeof(InspectionCheckPoint))]
        public int InspectionCheckPointId { get; set; }

        [ForeignKey(typeof(Multimedium))]
        public int MultimediumId { get; set; }

        public int Index { get; set; }
    }
}
