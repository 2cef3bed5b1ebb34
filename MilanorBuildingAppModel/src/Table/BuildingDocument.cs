/*
 * Describes one stored row that attaches a multimedium file to a structure. It carries an ordering
 * Index, a filename, a label, a description and the time the server created it.
 */
using Milanor.Building.Common.Model;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table
{
    public class BuildingDocument : AClientServerEntity, IBuildingDocument
    {
        public int StructureId { get; set; }

        public int MultimediumId { get; set; }

        public int Index { get; set; }

        public string Filename { get; set; }

        public string Description { get; set; }

        public string Label { get; set; }

        public DateTime ServerCreatedOn { get; set; }
    }
}
