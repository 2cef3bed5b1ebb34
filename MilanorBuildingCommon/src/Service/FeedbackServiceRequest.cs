/*
 * Carries a feedback message plus a device description string, both null until set.
 */
namespace Milanor.Building.Common.Service
{
    public class FeedbackServiceRequest
    {
        public string Message { get; set; }
        public string DeviceInfo { get; set; }
        public FeedbackServiceRequest()
        {
        }
    }
}
