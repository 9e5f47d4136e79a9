using System;
using System.Reflection;

namespace MELDENEX
{
    public static class TypeExtensions
    {
        public static bool IsClass(this Type self)
        {
#if UNITY_METRO && NETFX_CORE
            return self.GetTypeInfo().IsClass;
#else
            return self.IsClass;
#endif
        }

        public static bool IsEnum(this Type self)
        {
#if UNITY_METRO && NETFX_CORE
            return self.GetTypeInfo().IsEnum;
#else
            return self.IsEnum;
#endif
        }
    }
}
