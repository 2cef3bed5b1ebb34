/*
 * Carries the single username sent with a forgotten-password request.
 */
namespace Milanor.Building.Common.Service
{
    public class ForgotPasswordServiceRequest
    {
        public string Username { get; set; }
    }
}
