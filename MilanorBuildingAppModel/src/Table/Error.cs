/*
 * Logs one error with its type, severity, message, stack trace, login and creator ids, and client
 * creation time.
 */
using Milanor.Building.Common.Model;
using Milanor.Common.Enums;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table
{
    public class Error : IEntity, IError
    {
        /// <summary>
        /// Nullable auto-increment key: leave it null before an insert and SQLite assigns the next
        /// rowid.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        public ErrorType Type { get; set; }
        public SeverityType Severity { get; set; }
        public string Message { get; set; }
        public string StackTrace { get; set; }
        public int? LoginId { get; set; }
        public DateTime? ClientCreatedOn { get; set; }
        public int? CreatedBy { get; set; }
    }
}
