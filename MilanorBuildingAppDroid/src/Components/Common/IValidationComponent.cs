/*
 * Declares an asynchronous Validate that yields its bool through a Task.
 */
using System.Threading.Tasks;

namespace Milanor.Building.App.Droid.Components.Common
{
    public interface IValidationComponent
    {
        Task<bool> Validate();
    }
}
