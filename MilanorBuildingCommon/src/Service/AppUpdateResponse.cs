/*
 * Wraps an array of StoreResult entries, each holding a comparable version string.
 */
namespace Milanor.Building.Common.Service
{
    public class AppUpdateResponse:BaseResponse
    {
        public AppUpdateResponse()
        {

        }
        public StoreResult[] results { get; set; }
    }
}
