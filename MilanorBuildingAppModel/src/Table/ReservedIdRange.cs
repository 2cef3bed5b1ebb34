/*
 * Stores an id range from StartId to EndId for a named table. TableName is indexed for lookups by
 * table.
 */
using Milanor.Building.Common.Model;
using SQLite;

namespace Milanor.Building.App.Model.Table
{
    public class ReservedIdRange : IReservedIdRange, IEntity
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        [Indexed]
        public string TableName { get; set; }
        public int StartId { get; set; }
        public int EndId { get; set; }
    }
}
