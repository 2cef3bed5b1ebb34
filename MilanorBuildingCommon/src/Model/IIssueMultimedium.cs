/*
 * Ordered multimedium link owned by an issue.
 */
namespace Milanor.Building.Common.Model
{
  public interface IIssueMultimedium : 
    IClientServerEntity, IMultimediumLink
  {
    int IssueId { get; set; }
  }
}
