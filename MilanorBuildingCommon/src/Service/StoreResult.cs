/*
 * Compares a store version string with the running version part by part and classifies the
 * difference as a major update, a minor update or none.
 */
using System;
using System.Linq;

namespace Milanor.Building.Common.Service
{
    public class StoreResult
    {
        public string version { get; set; }

        public UpdateType NeedsUpdate(string currentVersion)
        {

            try
            {
                // Both strings must be dot-separated integers; int.Parse throws FormatException
                // otherwise, and the catch rethrows it unchanged.
                var currentList = version.Split('.').Select(int.Parse).ToList();
                var partList = currentVersion.Split('.').Select(int.Parse).ToList();

                // Example: store 2.4.3 against current 2.4.1 first differs at index 2, giving
                // Minor. If the current version has fewer parts, indexing throws
                // ArgumentOutOfRangeException.
                for (int i = 0; i < currentList.Count; i++)
                {
                    if (currentList[i] > partList[i])
                    {
                        //A newer first or second number (3.x.x or x.4.x) counts as a major update
                        return i <= 1 ? UpdateType.Major : UpdateType.Minor;
                    }

                    if (currentList[i] < partList[i])
                    {
                        // An older store part at the first difference means no update, whatever
                        // the later parts hold.
                        return UpdateType.None;
                    }
                }

                return UpdateType.None;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
