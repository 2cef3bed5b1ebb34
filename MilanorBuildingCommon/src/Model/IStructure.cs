/*
 * Declares a structure record shared by client and server, identified through both
 * IClientServerEntity and IGuidEntity. Its links to a parent, building, site, address and template
 * structure are all nullable ints.
 */
using System;
using Newtonsoft.Json;

namespace Milanor.Building.Common.Model {
	public interface IStructure : IClientServerEntity, IGuidEntity {
		string Label { get; set; }
		Enums.StructureType Type { get; set; }
		int? ParentStructureId { get; set; }
		int? BuildingStructureId { get; set; }
		int? SiteStructureId { get; set; }
		int? AddressId { get; set; }
		string IconReference { get; set; }
		int Index { get; set; }
		int? TemplateStructureId { get; set; }
		string Description { get; set; }
		string Reference { get; set; }
		int? NumberOfRooms { get; set; }
		/// <summary>
		/// Surface is flagged Obsolete. SurfaceArea, a nullable decimal, is the member declared
		/// next to it.
		/// </summary>
		[Obsolete]
		string Surface { get; set; }
		decimal? SurfaceArea { get; set; }
	}
}
