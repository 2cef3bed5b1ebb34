/*
 * Defines which status changes an action may make and which statuses allow assigning,
 * prioritising, interventions or count as finished. A static constructor builds the transition
 * table once, and the two lookup methods read from it. The other checks compare against fixed
 * status lists, which are rebuilt on every access. Lookups on the table throw KeyNotFoundException
 * for any status that has no entry.
 */
using System.Collections.Generic;
using System.Linq;
using Milanor.Common.Enums;

namespace Milanor.Building.Common.Rules.Business
{
    public static class ActionBusinessRules
    {

        /// <summary>
        /// Maps each current status to the statuses it may move to. A target that is missing from a
        /// list is forbidden, and no list contains Rejected.
        /// </summary>
        public static IReadOnlyDictionary<ActionStatusType, IReadOnlyList<ActionStatusType>> AllowedStatuses { get; }

        static ActionBusinessRules()
        {
            AllowedStatuses = new Dictionary<ActionStatusType, IReadOnlyList<ActionStatusType>>
            {
                {
                    ActionStatusType.Open, new List<ActionStatusType>
                        {ActionStatusType.Open, ActionStatusType.ToDo, ActionStatusType.InProgress, ActionStatusType.ReadyForApproval, ActionStatusType.Refused, ActionStatusType.ReadyForConfirmation, ActionStatusType.Finished, ActionStatusType.Signed, ActionStatusType.Closed}
                },
                {
                    ActionStatusType.ToDo, new List<ActionStatusType>
                        {ActionStatusType.Open, ActionStatusType.ToDo, ActionStatusType.InProgress, ActionStatusType.ReadyForApproval, ActionStatusType.Refused, ActionStatusType.ReadyForConfirmation, ActionStatusType.Finished, ActionStatusType.Signed, ActionStatusType.Closed}
                },
                {
                    ActionStatusType.Rejected, new List<ActionStatusType>
                        {ActionStatusType.Open, ActionStatusType.InProgress, ActionStatusType.ReadyForApproval, ActionStatusType.Refused, ActionStatusType.ReadyForConfirmation, ActionStatusType.Finished, ActionStatusType.Signed, ActionStatusType.Closed}
                },
                {
                    ActionStatusType.InProgress, new List<ActionStatusType>
                        {ActionStatusType.InProgress, ActionStatusType.ReadyForApproval, ActionStatusType.Refused, ActionStatusType.ReadyForConfirmation, ActionStatusType.Finished, ActionStatusType.Signed, ActionStatusType.Closed}
                },
                {
                    ActionStatusType.ReadyForApproval, new List<ActionStatusType>
                        {ActionStatusType.Open, ActionStatusType.ReadyForApproval, ActionStatusType.ReadyForConfirmation, ActionStatusType.Finished, ActionStatusType.Signed, ActionStatusType.Closed}
                },
                {
                    ActionStatusType.Refused, new List<ActionStatusType>
                        {ActionStatusType.Open, ActionStatusType.Refused, ActionStatusType.Finished, ActionStatusType.Signed, ActionStatusType.Closed}
                },
                {
                    ActionStatusType.ReadyForConfirmation, new List<ActionStatusType>
                        {ActionStatusType.ReadyForConfirmation, ActionStatusType.Finished, ActionStatusType.Signed, ActionStatusType.Closed}
                },
                {
                    ActionStatusType.Finished, new List<ActionStatusType>()
                },
                {
                    ActionStatusType.Closed, new List<ActionStatusType>
                        { ActionStatusType.Open, ActionStatusType.Closed}
                },
                {
                    ActionStatusType.Signed, new List<ActionStatusType>
                        { ActionStatusType.Open, ActionStatusType.Signed}
                }
            };
        }

        /// <summary>
        /// Each access builds a new list, so a caller that changes the returned list does not
        /// affect later checks.
        /// </summary>
        public static List<ActionStatusType> AssignableActionStatuses =>
            new List<ActionStatusType> {ActionStatusType.Open, ActionStatusType.ToDo};

        public static List<ActionStatusType> PrioritizableActionStatuses =>
            new List<ActionStatusType>
            {
                ActionStatusType.Open,
                ActionStatusType.ToDo,
                ActionStatusType.InProgress,
                ActionStatusType.ReadyForConfirmation
            };

        public static List<ActionStatusType> AllowedActionStatusesForInterventions =>
            new List<ActionStatusType>
            {
                ActionStatusType.Open,
                ActionStatusType.ToDo,
                ActionStatusType.InProgress,
                ActionStatusType.ReadyForConfirmation
            };

        public static IReadOnlyList<ActionStatusType> AllowedActionTypeForStatus(ActionStatusType fromStatus)
        {
            // This returns the shared list from the table, not a copy, and throws for a status
            // that has no key.
            return AllowedStatuses[fromStatus];
        }

        public static bool IsUpdateStatusAllowed(ActionStatusType fromStatus, ActionStatusType toStatus)
        {
            // Moving to the same status counts as allowed only where the status lists itself. For
            // example, Open to Open is true, but Finished to Finished is false.
            return AllowedStatuses[fromStatus].Contains(toStatus);
        }

        public static bool IsActionTodo(ActionStatusType actionStatus)
        {
            // This is the same four-status set as PrioritizableActionStatuses and
            // AllowedActionStatusesForInterventions.
            return actionStatus == ActionStatusType.Open || actionStatus == ActionStatusType.ToDo ||
                   actionStatus == ActionStatusType.ReadyForConfirmation || actionStatus == ActionStatusType.InProgress;
        }

        public static bool CanActionBeAssigned(ActionStatusType actionStatus)
        {
            return AssignableActionStatuses.Contains(actionStatus);
        }

        public static bool CanActionBePrioritized(ActionStatusType actionStatus)
        {
            return PrioritizableActionStatuses.Contains(actionStatus);
        }

        public static bool IsFinished(ActionStatusType actionStatus)
        {
            // Closed and Signed count as finished here, even though the table still lets both of
            // them reopen to Open.
            return actionStatus == ActionStatusType.Finished || actionStatus == ActionStatusType.Closed || actionStatus == ActionStatusType.Signed;
        }

        public static bool IsUrgent(UrgencyType? urgency)
        {
            // A null urgency returns false.
            return urgency == UrgencyType.Urgent;
        }
    }
}
