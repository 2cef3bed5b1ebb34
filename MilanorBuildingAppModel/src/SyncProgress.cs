/*
 * Describes the state of a sync run and renders it as text. For every status, a set Message takes
 * the place of the localized default.
 */
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Model
{
    public class SyncProgress
    {
        static readonly int _totalSteps = 6;
        public SyncStatus SyncStatus { get; set; }
        public int? Step { get; set; }
        public string Message { get; set; }

        public override  string ToString()
        {
            switch (SyncStatus)
            {
                case SyncStatus.Started:
                    return Message ?? Localization.SyncStarted;
                case SyncStatus.InProgress:
                    // With no step, 0 is formatted into the progress text.
                    return Message ?? string.Format(Localization.SyncingProgress, Step ?? default(int));
                case SyncStatus.Completed:
                    return Message ?? Localization.SyncCompleted;
                case SyncStatus.Failed:
                    return Message ?? Localization.SyncFailed;
                default:
                    return Message;
            }
        }

        public string ProgressMessage()
        {
            // A null, zero or negative step gives an empty string; otherwise, for example, step 3
            // is formatted against the fixed total of 6.
            if ((Step ?? 0) > 0)
            {
                return string.Format(Localization.AppSync_StepsLabel, Step, _totalSteps);
            }
            return string.Empty;
        }
    }
}
