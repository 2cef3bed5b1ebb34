/*
 * Block of ids from StartId to EndId reserved for one named table.
 */
namespace Milanor.Building.Common.Model
{
  public interface IReservedIdRange
  {
    string TableName { get; set; }
    int StartId { get; set; }
    int EndId { get; set; }
  }
}
