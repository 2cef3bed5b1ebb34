/*
 * Mirrors LoginServiceResponse: a ServiceResponse carrying a typed login, built either empty with
 * Code None or from an exception through Fill.
 */
using System;
using Milanor.Building.Common.Model;

namespace Milanor.Building.Common.Service
{
    public class RegisterServiceResponse<TLogin> : ServiceResponse where TLogin : ILogin
    {
        public RegisterServiceResponse(Exception exception, string additionalInfo = null) : base(exception, additionalInfo)
        {

        }

        public RegisterServiceResponse():base()
        {
        }
        
        public TLogin Login { get; set; }
       
    }

}
