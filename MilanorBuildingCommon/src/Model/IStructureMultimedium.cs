/*
 * Attaches multimedia to a structure through IMultimediumLink, keyed by StructureId.
 */
namespace Milanor.Building.Common.Model {
	public interface IStructureMultimedium : IClientServerEntity, IMultimediumLink {
		int StructureId { get; set; }
	}
}
