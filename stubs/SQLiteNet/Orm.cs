// Stand-in for the one non-public member of sqlite-net-pcl's Orm that the model calls: it rebuilds an
// attribute from its CustomAttributeData. Declared beside its caller, so that there Orm names this class.
using System;
using System.Linq;
using System.Reflection;

namespace Milanor.Building.App.Model.Lib
{
    internal static class Orm
    {
        public static Attribute InflateAttribute(CustomAttributeData x)
        {
            var attribute = (Attribute)x.Constructor.Invoke(x.ConstructorArguments.Select(a => a.Value).ToArray());
            foreach (var argument in x.NamedArguments)
            {
                if (argument.IsField)
                    ((FieldInfo)argument.MemberInfo).SetValue(attribute, argument.TypedValue.Value);
                else
                    ((PropertyInfo)argument.MemberInfo).SetValue(attribute, argument.TypedValue.Value);
            }
            return attribute;
        }
    }
}
