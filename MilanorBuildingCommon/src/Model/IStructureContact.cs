/*
 * Ties a contact to a structure with an optional type, a function text and a From–To date range in
 * which either date may be null.
 */
using Milanor.Building.Common.Enums;
using System;

namespace Milanor.Building.Common.Model {
	public interface IStructureContact : IClientServerEntity {
		StructureContactType? Type { get; set; }
		string Function { get; set; }
		DateTime? From { get; set; }
		DateTime? To { get; set; }
		int ContactId { get; set; }
		int StructureId { get; set; }
	}
}
