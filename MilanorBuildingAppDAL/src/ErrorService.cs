/*
 * Turns an exception into a saved Error row and a MilanorBuildingException to rethrow that carries
 * the stored row's id. Summarize walks the whole inner-exception chain to build the message, stack
 * trace, type and severity; HandleException then saves the row and links it to the exception. List
 * and ClearErrors read or wipe the Error table and only write to the console on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Model;
using SQLite;

namespace Milanor.Building.App.DAL
{
    internal class ErrorService : IErrorService
    {
        private readonly IBuildingDatabase _database;

        public ErrorService(IBuildingDatabase buildingDatabase)
        {
            _database = buildingDatabase;
        }
        public MilanorBuildingException HandleException(Exception exception, string additionalInfo)
        {
            var error = Summarize(exception, additionalInfo, out var milanorRoomsException);

            //save inner exception to error table
            if (error.Id != null)
            {
                _database.Update<Error>(error);
            }
            else
            {
                // A new row gets its client timestamp in UTC just before insertion.
                error.ClientCreatedOn = DateTime.UtcNow;
                _database.Insert(error);
            }

            // ErrorId is read after the save, so the returned exception refers to the stored row.
            milanorRoomsException.ErrorId = error.Id;
            return milanorRoomsException;
        }

        private Error Summarize(Exception e, string additionalInfo, out MilanorBuildingException milanorRoomsException)
        {
            // Starts with the default type and the current login; a MilanorBuildingException in
            // the chain overrides type and severity.
            var error = new Error()
            {
                Type = Milanor.Common.Enums.ErrorType.Default,
                LoginId = _database.CurrentLoginId,
            };

            var messageBuilder = new StringBuilder();
            var stackTraceBuilder = new StringBuilder();

            if (!string.IsNullOrEmpty(additionalInfo))
                messageBuilder.AppendLine(additionalInfo);
         
            Exception domainException = e;
            // Walks from the outermost exception inward. For example, a MilanorBuildingException
            // wrapping a SQLiteException gives the extra info, the outer message, the SQLite
            // message and its Result line, with one stack trace per level separated by dashes.
            while (domainException != null)
            {
                messageBuilder.AppendLine(domainException.Message);
                stackTraceBuilder.AppendLine(domainException.StackTrace).AppendLine("----------");

                if (domainException is MilanorBuildingException cre)
                {
                    // Inner MilanorBuildingExceptions overwrite these values, so the innermost one
                    // decides type and severity.
                    error.Type = cre.Type;
                    error.Severity = cre.Severity;
                }
                else if (domainException is SQLiteException sqlException)
                {
                    messageBuilder.AppendLine("SQLiteException Result: " + sqlException.Result);

                    if (sqlException is NotNullConstraintViolationException nncException && nncException.Columns != null)
                    {
                        var colNames = nncException.Columns.Select(c => c.Name);
                        messageBuilder.AppendLine("NotNullConstraintViolationException column(s): " + string.Join(";", colNames));
                    }
                }

                if (error.Id != null)
                    domainException = null;
                else
                    domainException = domainException.InnerException;
            }

            error.Message = messageBuilder.ToString();
            error.StackTrace = stackTraceBuilder.ToString();

            // Wraps the original exception e with the combined message and the chosen type.
            milanorRoomsException = new MilanorBuildingException(messageBuilder.ToString(), e, error.Type);
            return error;
        }

        public List<Error> List()
        {
            try
            {
                var allErrors = _database.Table<Error>();
                return allErrors.ToList();
            }
            catch (Exception)
            {
	            Console.WriteLine("error retrieving list of errors");
                // A failed read gives null, not an empty list.
                return null;
            }
        }

        public void ClearErrors()
        {
            try
            {
				// Deletes every Error row; a failure is only written to the console.
				var deleted = _database.Execute("delete from Error");
			}
            catch (Exception)
            {
				Console.WriteLine("error deleting all errors");
			}
        }
    }
}
