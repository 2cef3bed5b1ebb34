/*
 * Declares sending a feedback message with device info, reporting success as a boolean.
 */
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface IFeedbackService
    {
        Task<bool> SendFeedback(string message, string deviceInfo);
    }
}
