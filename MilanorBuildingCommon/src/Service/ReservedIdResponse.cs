/*
 * Returns a list of typed reserved id ranges alongside ServiceResponse's error fields. The list
 * stays null unless assigned, including when built from an exception.
 */
using Milanor.Building.Common.Model;
using System;
using System.Collections.Generic;

namespace Milanor.Building.Common.Service
{
    public class ReservedIdResponse<TReservedIdRange> : ServiceResponse where TReservedIdRange : IReservedIdRange
    {
        public ReservedIdResponse() : base()
        {
        }

        public ReservedIdResponse(Exception e, string additionalInfo = null) : base(e, additionalInfo)
        {

        }

        public List<TReservedIdRange> ReservedIdRanges { get; set; }
    }
}
