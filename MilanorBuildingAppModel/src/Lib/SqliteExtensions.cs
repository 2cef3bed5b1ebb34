/*
 * Resolves the SQLite table name for a model type, using the Name from its Table attribute when
 * one is present and the bare type name otherwise.
 */
using System;
using System.Linq;
using System.Reflection;
using SQLite;

namespace Milanor.Building.App.Model.Lib
{
    public static class SqliteExtensions
    {
        public static string GetSqlTableName(this Type type)
        {
            string tableName = type.GetTypeInfo().CustomAttributes
                .Where(x => x.AttributeType == typeof(TableAttribute))
                .Select(x => (TableAttribute)Orm.InflateAttribute(x))
                .FirstOrDefault()?.Name;
            // Null covers both a type with no Table attribute and a Table attribute whose Name is
            // null.
            if (tableName == null)
            {
                tableName = type.Name;
            }

            return tableName;
        }
    }
}
