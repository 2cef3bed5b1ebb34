/*
 * Maps issue categories to the issue types offered under them, and picks a category for an element
 * group. Each method builds new lists on every call, so callers may change the results freely.
 * GetIssueCategoryWithTypes pairs every declared category value with the result of GetIssueTypes.
 */
using Milanor.Building.Common.Enums;
using System.Collections.Generic;
using System.Linq;

namespace Milanor.Building.Common.Rules.Business
{
	public static class IssueBusinessRules
	{
		public static List<IssueCategoryType> GetIssueCategoryTypesToShowInBlock()
		{
			return new List<IssueCategoryType>
			{
				IssueCategoryType.Maintenance,
				 IssueCategoryType.Security,
				 IssueCategoryType.ConformityAndSafety,
				 IssueCategoryType.Structural
			};
		}

		/// <summary>
		/// A category without a case returns an empty list instead of throwing. General is shared
		/// by Finishing, Security and ConformityAndSafety.
		/// </summary>
		public static List<IssueType> GetIssueTypes(IssueCategoryType issueCategoryType)
		{
			switch (issueCategoryType)
			{
				case IssueCategoryType.Structural:
					return new List<IssueType>()
					{
						IssueType.Integrity,
						IssueType.Humidity,
						IssueType.Degradation,
						IssueType.Materials
					};
				case IssueCategoryType.Finishing:
					return new List<IssueType>()
					{
						IssueType.General
					};
				case IssueCategoryType.Technical:
					return new List<IssueType>()
					{
						IssueType.Functionality,
						 IssueType.Conformity
					};
				case IssueCategoryType.Security:
					return new List<IssueType>()
					{
						IssueType.General,
						 IssueType.Accessibility
					};
				case IssueCategoryType.ConformityAndSafety:
					return new List<IssueType>()
					{
						IssueType.General,
						 IssueType.Structural,
						IssueType.Equipment,
						IssueType.Disability
					};
				case IssueCategoryType.Maintenance:
					return new List<IssueType>()
					{
						IssueType.Cleanliness,
						 IssueType.Markings,
						 IssueType.Missing,
						 IssueType.Removal,
						 IssueType.Inspection
					};
			}

			return new List<IssueType>();
		}

		/// <summary>
		/// Only ConformityElementGroup gives ConformityAndSafety; the two other element group types
		/// and every other structure type give Maintenance.
		/// </summary>
		public static IssueCategoryType GetIssueCategoryBasedOnElementGroup(StructureType elementGroupStructureType)
		{
			switch (elementGroupStructureType)
			{
				case StructureType.BasicElementGroup:
				case StructureType.SpecificElementGroup:
					return IssueCategoryType.Maintenance;
				case StructureType.ConformityElementGroup:
					return IssueCategoryType.ConformityAndSafety;
				default:
					return IssueCategoryType.Maintenance;
			}
		}

		/// <summary>
		/// Enum.GetValues makes every declared category a key, with an empty list for each category
		/// that GetIssueTypes has no case for.
		/// </summary>
		public static Dictionary<IssueCategoryType, List<IssueType>> GetIssueCategoryWithTypes()
		{
			var types = System.Enum.GetValues(typeof(IssueCategoryType)).Cast<IssueCategoryType>();

			return types.ToDictionary(
				c => c,
				IssueBusinessRules.GetIssueTypes);
		}
	}
}
