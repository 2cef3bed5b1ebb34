/*
 * Sync states; the last three names are aliases of earlier ones.
 */
namespace Milanor.Building.App.Model
{
    public enum SyncStatus
    {
        Started,
        InProgress,
        Completed,
        Failed,
        Error = Failed,
        Finished = Completed,
        Running = InProgress,
    }
}
