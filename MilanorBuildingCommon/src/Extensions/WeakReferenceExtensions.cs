/*
 * Reads a weak reference's target in one expression, returning null when the reference itself is
 * null or its target is gone.
 */
using System;

namespace Milanor.Building.Common.Extensions
{
  public static class WeakReferenceExtensions
  {
    public static T TryGetTarget<T>(this WeakReference<T> reference)
      where T : class
    {
      if (reference == null)
      {
        return null;
      }
      else
      {
        reference.TryGetTarget(out T target);
        return target;
      }
    }
  }
}
