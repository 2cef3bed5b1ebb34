/*
 * Derives the list of tables that use reserved id ranges by reflecting over the entity assembly. A
 * type contributes its class name when its namespace contains the namespace of AClientServerEntity
 * and it subclasses that type. The list is built on first access and cached in a static field.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.DAL
{
    internal static class ReservedIdTableNameHelper
    {
        private static List<string> _reservedIdTableNames;
        public static List<string> ReservedIdTableNames
        {
            get
            {
                // The list is built once, and later reads return the same instance, so any change
                // a caller makes to it persists.
                if (_reservedIdTableNames == null)
                {
                    var assemblyTypes = new List<System.Type>(typeof(AClientServerEntity).GetTypeInfo().Assembly.GetTypes());
                    var typesInEntityNameSpace =
                        assemblyTypes.Where(t => t?.Namespace?.Contains(typeof(AClientServerEntity)?.Namespace) == true)
                            .ToList();
                    var clientServerEntitySubClasses =
                        typesInEntityNameSpace.Where(t =>
                            t.GetTypeInfo().IsSubclassOf(typeof(AClientServerEntity)))
                            .ToList();
                    // Class names serve directly as table names when matched against
                    // ReservedIdRange.TableName.
                    _reservedIdTableNames = clientServerEntitySubClasses.Select(e => e.Name).ToList();
                }

                return _reservedIdTableNames;
            }
        }
    }
}
