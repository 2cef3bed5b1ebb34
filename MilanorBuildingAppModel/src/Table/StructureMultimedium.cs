/*
 * Join row attaching a media item to a structure; Index holds the item's position among that
 * structure's media.
 */
using Milanor.Building.Common.Model;
using SQLite;

namespace Milanor.Building.App.Model.Table
{
    public class StructureMultimedium : AClientServerEntity, IStructureMultimedium
    {
        public StructureMultimedium() : base() { }

        [ForeignKey(typeof(Structure))]
        public int StructureId { get; set; }

        [ForeignKey(typeof(Multimedium))]
        public int MultimediumId { get; set; }

        public int Index { get; set; }
    }
}
