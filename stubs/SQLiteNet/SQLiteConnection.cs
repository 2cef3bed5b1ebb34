// Stand-in for the sqlite-net-pcl members that the data layer calls and the served package (1.11) lacks: a
// constructor with the store-as-ticks flag last, Update with ignored columns, IsOuterTransaction. Declared beside its
// callers, so that there SQLiteConnection names this subclass of the package's connection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SQLite;

namespace Milanor.Building.App.DAL
{
    public class SQLiteConnection : SQLite.SQLiteConnection
    {
        private static readonly FieldInfo TransactionDepth =
            typeof(SQLite.SQLiteConnection).GetField("_transactionDepth", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// The third argument has no counterpart in this package and is not used.
        /// </summary>
        public SQLiteConnection(string databasePath, SQLiteOpenFlags openFlags, bool unusedFlag, bool storeDateTimeAsTicks)
            : base(databasePath, openFlags, storeDateTimeAsTicks)
        {
        }

        /// <summary>
        /// True while only one transaction or savepoint is open, so rolling back ends the whole transaction.
        /// </summary>
        public bool IsOuterTransaction => (int)TransactionDepth.GetValue(this) == 1;

        /// <summary>
        /// Updates every column of the row but the primary key and the ignored ones (property names);
        /// with no ignored columns, a plain update.
        /// </summary>
        public int Update(object obj, Type objType, IReadOnlyList<string> ignoreColumns)
        {
            if (ignoreColumns == null)
                return Update(obj, objType);
            var map = GetMapping(objType);
            var columns = map.Columns.Where(c => !c.IsPK && !ignoreColumns.Contains(c.PropertyName)).ToList();
            var args = columns.Select(c => c.GetValue(obj)).ToList();
            args.Add(map.PK.GetValue(obj));
            var sql = $"update \"{map.TableName}\" set {string.Join(", ", columns.Select(c => $"\"{c.Name}\" = ?"))} where \"{map.PK.Name}\" = ?";
            return Execute(sql, args.ToArray());
        }
    }
}
