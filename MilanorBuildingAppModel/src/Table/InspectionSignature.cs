/*
 * Records a contact's signature for an inspection, a flag for refusing to sign, and an optional
 * multimedium link.
 */
using Milanor.Building.Common.Model;
using SQLite;

namespace Milanor.Building.App.Model.Table
{
    public class InspectionSignature : AClientServerEntity, IInspectionSignature
    {
        [ForeignKey(typeof(Inspection))]
        public int InspectionId { get; set; }

        [ForeignKey(typeof(Contact))]
        public int ContactId { get; set; }

        public bool RefusesdToSign { get; set; }

        [ForeignKey(typeof(Multimedium))]
        public int? MultimediumId { get; set; }

        /// <summary>
        /// Not a column; it stays null after a load until assigned.
        /// </summary>
        [Ignore]
        public Multimedium Multimedium { get; set; }
    }
}
