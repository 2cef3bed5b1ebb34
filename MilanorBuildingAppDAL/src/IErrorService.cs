/*
 * Declares turning an exception plus extra text into the app's own exception type, listing error
 * records and clearing them.
 */
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Model;
using System;
using System.Collections.Generic;

namespace Milanor.Building.App.DAL
{
    public interface IErrorService
    {
        MilanorBuildingException HandleException(Exception exception, string additionalInfo);
        List<Error> List();

        void ClearErrors();
    }
}
