// Stand-in for SQLiteNetExtensions' ForeignKey attribute (the package is not served here): it marks a
// column as referring to another table's key and holds that table's type; nothing else reads it.
using System;

namespace SQLite
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : IndexedAttribute
    {
        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }

        public Type ForeignType { get; private set; }
    }
}
