/*
 * Holds fixed lookup tables for checkpoint answers. For each kind of answer they say which values
 * may be recorded and which of those count as negative, and they say which kinds hold a date
 * instead of a value. The static constructor fills all three tables once, before any member is
 * used, and the methods are thin reads over them. Allowed values come from a plain indexer.
 * Negative values go through a lookup that falls back to an empty list, so
 * IsNegativeAttentionPoint answers false instead of failing for a kind with no negative entry.
 */
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Rules.Business
{
	public static class CheckPointBusinessRules
	{
		static CheckPointBusinessRules()
		{
			// Every kind listed here has a key, including ExpirationDate and Date, whose lists are
			// empty; those two are the kinds in DateCheckPointValueTypes below. Good and Poor
			// appear under both Condition and Fairness.
			AllowedValuesDictionary = new Dictionary<CheckPointValueType, IReadOnlyList<CheckPointValue>>
			{
				{ CheckPointValueType.Functioning, new List<CheckPointValue> { CheckPointValue.Functioning, CheckPointValue.NotFunctioning } },
				{ CheckPointValueType.OkNotOk, new List<CheckPointValue> { CheckPointValue.Ok, CheckPointValue.NotOk } },
				{ CheckPointValueType.Maintenance, new List<CheckPointValue> { CheckPointValue.NotRequired, CheckPointValue.RequiresMaintenance } },
				{ CheckPointValueType.Repairing, new List<CheckPointValue> { CheckPointValue.NotRequired, CheckPointValue.RequiresRepairs } },
				{ CheckPointValueType.Replacing, new List<CheckPointValue> { CheckPointValue.NotRequired, CheckPointValue.RequiresReplacing } },
				{ CheckPointValueType.YesNo, new List<CheckPointValue> { CheckPointValue.Yes, CheckPointValue.No } },
				{ CheckPointValueType.NoYes, new List<CheckPointValue> { CheckPointValue.Yes, CheckPointValue.No } },
				{ CheckPointValueType.ExpirationDate, new List<CheckPointValue> { } },
				{ CheckPointValueType.Condition, new List<CheckPointValue> { CheckPointValue.Good, CheckPointValue.Acceptable, CheckPointValue.Poor, CheckPointValue.Bad } },
				{ CheckPointValueType.PassFail, new List<CheckPointValue> { CheckPointValue.Pass, CheckPointValue.Fail } },
				{ CheckPointValueType.Date, new List<CheckPointValue> { } },
				{ CheckPointValueType.Fairness, new List<CheckPointValue> { CheckPointValue.Excellent, CheckPointValue.Good, CheckPointValue.Fair, CheckPointValue.Poor, CheckPointValue.NA} }
			};

			// Each list is a subset of the allowed list for the same kind. NoYes flags Yes as
			// negative where YesNo flags No, which is the only difference between the two kinds.
			// ExpirationDate and Date have no key here, which GetNegativeValuesForCheckPoint turns
			// into an empty list.
			NegativeValuesDictionary = new Dictionary<CheckPointValueType, IReadOnlyList<CheckPointValue>>
			{
				{ CheckPointValueType.Functioning, new List<CheckPointValue> { CheckPointValue.NotFunctioning } },
				{ CheckPointValueType.OkNotOk, new List<CheckPointValue> { CheckPointValue.NotOk } },
				{ CheckPointValueType.Maintenance, new List<CheckPointValue> { CheckPointValue.RequiresMaintenance } },
				{ CheckPointValueType.Repairing, new List<CheckPointValue> { CheckPointValue.RequiresRepairs } },
				{ CheckPointValueType.Replacing, new List<CheckPointValue> { CheckPointValue.RequiresReplacing } },
				{ CheckPointValueType.YesNo, new List<CheckPointValue> { CheckPointValue.No } },
				{ CheckPointValueType.NoYes, new List<CheckPointValue> { CheckPointValue.Yes } },
				{ CheckPointValueType.Condition, new List<CheckPointValue> { CheckPointValue.Poor, CheckPointValue.Bad } },
				{ CheckPointValueType.PassFail, new List<CheckPointValue> { CheckPointValue.Fail } },
				{ CheckPointValueType.Fairness, new List<CheckPointValue> { CheckPointValue.Poor } },
			};

			DateCheckPointValueTypes = new List<CheckPointValueType> {
				CheckPointValueType.ExpirationDate,
				CheckPointValueType.Date
			};
		}

		public static IReadOnlyDictionary<CheckPointValueType, IReadOnlyList<CheckPointValue>> AllowedValuesDictionary { get; }
		public static IReadOnlyDictionary<CheckPointValueType, IReadOnlyList<CheckPointValue>> NegativeValuesDictionary { get; }

		public static IReadOnlyList<CheckPointValueType> DateCheckPointValueTypes { get; }

		/// <summary>
		/// Example: (Condition, Poor) and (Fairness, Poor) give true, (Fairness, Fair) gives false,
		/// and any value for Date gives false because its negative list is empty.
		/// </summary>
		public static bool IsNegativeAttentionPoint(CheckPointValueType valueType, CheckPointValue value)
		{
			var list = GetNegativeValuesForCheckPoint(valueType);
			return list?.Contains(value) ?? false;
		}

		/// <summary>
		/// Reads the indexer directly, so a kind without a key throws KeyNotFoundException instead
		/// of returning an empty list.
		/// </summary>
		public static IReadOnlyList<CheckPointValue> GetAllowedValuesForCheckPoint(CheckPointValueType checkPointValueType)
		{
			return AllowedValuesDictionary[checkPointValueType];
		}

		public static bool IsDateTimeCheckPoint(CheckPointValueType valueType)
		{
			return DateCheckPointValueTypes.Contains(valueType);
		}

		/// <summary>
		/// Unlike GetAllowedValuesForCheckPoint, a missing key yields a new empty list, so
		/// IsNegativeAttentionPoint can search the result without checking for the key first.
		/// </summary>
		public static IReadOnlyList<CheckPointValue> GetNegativeValuesForCheckPoint(CheckPointValueType checkPointValueType)
		{
			if (!NegativeValuesDictionary.ContainsKey(checkPointValueType))
			{
				return new List<CheckPointValue>();
			}
			return NegativeValuesDictionary[checkPointValueType];
		}
	}
}
