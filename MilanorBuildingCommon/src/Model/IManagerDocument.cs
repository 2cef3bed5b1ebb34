/*
 * Document variant that adds the date it was taken.
 */
using System;
namespace Milanor.Building.Common.Model
{
  public interface IManagerDocument : IDocument
  {
    DateTime DateTaken { get; set; }
  }
}
