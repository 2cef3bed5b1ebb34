/*
 * Declares three parameterless callbacks: start intake, continue configuration, go to dashboard.
 */
namespace Milanor.Building.App.Droid.Components.Buildings.Wizard
{
    public interface IBuildingFinishHandler
    {
        void StartIntake();

        void ContinueConfiguration();

        void GoToDashboard();
    }
}
