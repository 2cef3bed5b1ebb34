/*
 * A predefined issue observation label with an Index. It can be scoped by nullable business, check
 * point or template structure ids and has a nullable category and issue type. IsDeleted is a flag,
 * and both Created and Modified are required.
 */
using Milanor.Building.Common.Enums;
using System;

namespace Milanor.Building.Common.Model.Template {
	public interface ITemplateIssueObservation {
		IssueCategoryType? IssueCategory { get; set; }
		IssueType? IssueType { get; set; }
		string Label { get; set; }
		int Index { get; set; }
		int? BusinessId { get; set; }
		int? TemplateCheckPointId { get; set; }
		int? TemplateStructureId { get; set; }
		bool IsDeleted { get; set; }
		DateTime Created { get; set; }
		DateTime Modified { get; set; }
	}
}
