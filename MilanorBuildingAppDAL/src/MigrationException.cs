/*
 * Reports a failed database migration between two versions, passing the underlying error on to the
 * base exception.
 */
using System;
using Milanor.Building.Common;
using Milanor.Building.Common.Model;

namespace Milanor.Building.App.DAL
{
    internal class MigrationException : MilanorBuildingException
    {
        /// <summary>
        /// For example, versions 3 and 4 give the message ending "from database version 3 to 4".
        /// </summary>
        public MigrationException(int fromVersion, int toVersion, Exception e)
            : base(string.Format("Error during migration from database version {0} to {1}", fromVersion, toVersion), e)
        {
        }
    }
}
