/*
 * Common fields for synchronized entities: a version number, creator and modifier ids, and a
 * deletion flag.
 */
using System;
namespace Milanor.Building.Common.Model
{
  public interface IClientServerBaseEntity
  {
    int Version { get; set; }
    int? CreatedBy { get; set; }
    int? ModifiedBy { get; set; }
    bool IsDeleted { get; set; }
  }
}
