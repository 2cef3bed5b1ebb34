/*
 * Join row attaching a media item to a structure contact; Index holds the item's position among
 * that contact's media.
 */
using Milanor.Building.Common.Model;
using SQLite;

namespace Milanor.Building.App.Model.Table
{
    public class StructureContactMultimedium : AClientServerEntity, IStructureContactMultimedium
    {
        public StructureContactMultimedium() : base() { }

        [ForeignKey(typeof(StructureContact))]
        public int StructureContactId { get; set; }

        [ForeignKey(typeof(Multimedium))]
        public int MultimediumId { get; set; }

        public int Index { get; set; }
    }
}
