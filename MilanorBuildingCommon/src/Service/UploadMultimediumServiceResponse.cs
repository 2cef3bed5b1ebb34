/*
 * Returns the uploaded typed multimedium alongside ServiceResponse's error fields. The exception
 * constructor leaves Multimedium null and fills the error through Fill.
 */
using Milanor.Building.Common.Model;
using System;

namespace Milanor.Building.Common.Service
{
    public class UploadMultimediumServiceResponse<TMultimedium> : ServiceResponse where TMultimedium : IMultimedium
    {
        public UploadMultimediumServiceResponse() : base()
        {

        }
        public UploadMultimediumServiceResponse(Exception e, string additionalInfo = null) : base(e, additionalInfo)
        {

        }

        public TMultimedium Multimedium { get; set; }
    }
}
