/*
 * Marks an entity that carries an optional Guid identifier.
 */
using System;
namespace Milanor.Building.Common.Model
{
  public interface IGuidEntity
  {
    Guid? Guid { get; set; }
  }
}
