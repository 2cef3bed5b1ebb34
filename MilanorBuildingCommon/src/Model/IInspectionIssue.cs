/*
 * Join entity linking an inspection to an issue.
 */
namespace Milanor.Building.Common.Model
{
  public interface IInspectionIssue : IClientServerEntity
  {
    int InspectionId { get; set; }
    int IssueId { get; set; }
  }
}
