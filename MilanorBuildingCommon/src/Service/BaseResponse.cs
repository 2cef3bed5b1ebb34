/*
 * Empty common base shared by AppUpdateResponse and ServiceResponse; holds no state.
 */
namespace Milanor.Building.Common.Service
{
    public class BaseResponse
    {
        public BaseResponse()
        {
        }
    }
}
