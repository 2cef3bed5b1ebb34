/*
 * Declares one parameterless callback for adding a new executor.
 */
namespace Milanor.Building.App.Droid.Interfaces
{
    public interface INewExecutorHandler
    {
        void OnAddNewExecutor();
    }
}
