namespace Milanor.Building.App.Droid.Views
{
    public interface IEmptyStateHandler
    {
        /// <summary>
        /// Runs the primary action of the empty-state view.
        /// </summary>
        void EmptyStateHandlerPrimaryAction();
    }
}
