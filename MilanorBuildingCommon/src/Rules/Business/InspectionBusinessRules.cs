/*
 * Encodes inspection rules as fixed data. It says which flow status may follow which, which
 * inspection types show checkpoints or elements, which types can be scheduled, and which
 * permission is needed to execute each type. The transition table is built once in the static
 * constructor and read by the two status methods; the other methods build new arrays on every
 * call.
 */
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Rules.Business
{
	public class InspectionBusinessRules
	{
		/// <summary>
		/// Keys are the current status and values are the statuses it may move to. Staying in
		/// Planned or InProgress is allowed, while Cancelled and Completed map to empty lists and
		/// so accept no further change.
		/// </summary>
		public static IReadOnlyDictionary<InspectionFlowStatus, IReadOnlyList<InspectionFlowStatus>> AllowedFlowStatuses { get; private set; }

		static InspectionBusinessRules()
		{
			AllowedFlowStatuses = new Dictionary<InspectionFlowStatus, IReadOnlyList<InspectionFlowStatus>>
			{
				{ InspectionFlowStatus.Planned, new List<InspectionFlowStatus>
			   {
				   InspectionFlowStatus.Planned,
				   InspectionFlowStatus.InProgress,
				   InspectionFlowStatus.Cancelled,
				   InspectionFlowStatus.Completed
			   }},
				{ InspectionFlowStatus.InProgress, new List<InspectionFlowStatus>
			   {
				   InspectionFlowStatus.InProgress,
				   InspectionFlowStatus.Cancelled,
				   InspectionFlowStatus.Completed
			   }},
				{ InspectionFlowStatus.Cancelled, new List<InspectionFlowStatus>() },
				{ InspectionFlowStatus.Completed, new List<InspectionFlowStatus>() }
			};
		}

		public static IReadOnlyList<InspectionFlowStatus> AllowedActionTypeForStatus(InspectionFlowStatus fromStatus)
		{
			return AllowedFlowStatuses[fromStatus];
		}

		/// <summary>
		/// Example: Planned to Completed gives true, InProgress to Planned gives false, and
		/// Completed to anything gives false. A fromStatus with no key throws from the indexer.
		/// </summary>
		public static bool IsUpdateFlowStatusAllowed(InspectionFlowStatus fromStatus, InspectionFlowStatus toStatus)
		{
			return AllowedFlowStatuses[fromStatus].Contains(toStatus);
		}

		/// <summary>
		/// A null type compares unequal to CheckUp and yields false; ShowElements behaves the same
		/// way for Inspect.
		/// </summary>
		public static bool ShowCheckPoints(InspectionType? inspectionType)
		{
			return inspectionType == InspectionType.CheckUp;
		}

		public static bool ShowElements(InspectionType? inspectionType)
		{
			return inspectionType == InspectionType.Inspect;
		}

		public static IReadOnlyList<InspectionType> GetAvailableInspectionTypesToSchedule()
		{
			return new InspectionType[]
			{
				InspectionType.Inspect,
				InspectionType.CheckUp,
				InspectionType.MeterReading,
				InspectionType.Checklist,
				InspectionType.Systems,
				InspectionType.Janitor,
				InspectionType.QuickAudit,
				InspectionType.QuickAuditLite,
				InspectionType.Intake
			};
		}

		public static IReadOnlyList<InspectionType> GetInspectionReportTypesWithEmptyMeterReadings()
		{
			return new InspectionType[]
			{
				InspectionType.CheckUp,
				InspectionType.MeterReading
			};
		}

		/// <summary>
		/// Each of the nine types returned by GetAvailableInspectionTypesToSchedule has its own
		/// case. Any other value falls back to Permission.Inspect, which is also the only entry of
		/// PermissionBusinessRules.DefaultPermissions.
		/// </summary>
		public static Permission GetRequiredPermissionForInspectionType(InspectionType inspectionType)
		{
			switch (inspectionType)
			{
				case InspectionType.Checklist:
					return Permission.InspectionsExecuteChecklist;
				case InspectionType.CheckUp:
					return Permission.InspectionsExecuteCheckUp;
				case InspectionType.Inspect:
					return Permission.InspectionsExecuteInspect;
				case InspectionType.MeterReading:
					return Permission.InspectionsExecuteMeterReading;
				case InspectionType.Systems:
					return Permission.InspectionsExecuteSystems;
				case InspectionType.Janitor:
					return Permission.InspectionsExecuteJanitor;
				case InspectionType.QuickAudit:
					return Permission.InspectionsExecuteQuickAudit;
				case InspectionType.QuickAuditLite:
					return Permission.InspectionsExecuteQuickAuditLite;
				case InspectionType.Intake:
					return Permission.InspectionsExecuteIntake;
			}
			return Permission.Inspect;
		}
	}
}
