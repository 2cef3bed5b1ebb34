/*
 * Server-only entity base with a nullable Id, creator and modifier ids and a deletion flag, but no
 * version or client timestamps.
 */
namespace Milanor.Building.Common.Model
{
  public interface IServerEntity
  {
    int? Id { get; set; }
    int? CreatedBy { get; set; }
    int? ModifiedBy { get; set; }
    bool IsDeleted { get; set; }
  }
}
