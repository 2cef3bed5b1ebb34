/*
 * Declares a callback for a struct value passed as nullable.
 */
namespace Milanor.Building.App.Droid.Views
{
    public interface ITwoStateHandler<T> where T : struct
    {
        void OnValueSelected(T? value);
    }
}
