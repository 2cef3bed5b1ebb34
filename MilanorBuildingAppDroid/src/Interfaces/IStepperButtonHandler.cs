/*
 * Declares stepper callbacks for a changed count and a submitted count.
 */
namespace Milanor.Building.App.Droid.Interfaces
{
    public interface IStepperButtonHandler
    {
        void OnValueChanged(int count);

        void OnValueSubmitted(int count);
    }
}
