using System;
using System.Collections.Generic;
using System.Resources;

namespace Milanor.Common.Enums
{
    /// <summary>
    /// Maps the enums of this assembly to the resource managers of their translation classes.
    /// </summary>
    public static class CommonEnumTranslations
    {
        public static Dictionary<Type, ResourceManager> ResourceManagers { get; } = new Dictionary<Type, ResourceManager>
        {
            { typeof(LanguageType), Translations.LanguageType.ResourceManager },
            { typeof(Platform), Translations.Platform.ResourceManager },
            { typeof(StateType), Translations.StateType.ResourceManager },
            { typeof(UrgencyType), Translations.UrgencyType.ResourceManager },
        };
    }
}
