/*
 * Extends ServiceResponse with a typed login object. The exception constructor fills the error
 * fields through Fill, while the parameterless one leaves Code as None.
 */
using System;
using Milanor.Building.Common.Model;

namespace Milanor.Building.Common.Service
{
    public class LoginServiceResponse<TLogin> : ServiceResponse where TLogin : ILogin
    {
        public TLogin Login { get; set; }
        public LoginServiceResponse(Exception exception, string additionalInfo = null) : base(exception, additionalInfo)
        {

        }
        
        public LoginServiceResponse()
        {

        }
    }
}
