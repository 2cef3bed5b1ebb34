/*
 * Attaches multimedia to a structure contact through IMultimediumLink, keyed by
 * StructureContactId.
 */
namespace Milanor.Building.Common.Model {
	public interface IStructureContactMultimedium : IClientServerEntity, IMultimediumLink {
		int StructureContactId { get; set; }
	}
}
