/*
 * Gives derived data services one database and one error service, both set once in the
 * constructor; error handling and transaction scopes are handed straight to them.
 */
using System;

namespace Milanor.Building.App.DAL
{
    internal abstract class BaseService
    {
        private readonly IErrorService _errorService;

        protected IBuildingDatabase Database
        {
            get;
        }

        protected BaseService(IBuildingDatabase database, IErrorService errorService)
        {
            Database = database;
            _errorService = errorService;
        }

        /// <summary>
        /// The exception is returned, not thrown, so callers must throw it themselves to stop.
        /// </summary>
        protected Common.Model.MilanorBuildingException HandleException(Exception exception, string additionalInfo = null)
        {
            return _errorService.HandleException(exception, additionalInfo);
        }

        /// <summary>
        /// The scope is made by the database given at construction and is not stored here.
        /// </summary>
        protected ITransactionScope CreateTransactionScope()
        {
            return Database.CreateTransactionScope();
        }
    }
}
