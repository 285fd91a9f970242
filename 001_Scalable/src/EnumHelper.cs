/*
 * Parses a string into the enum type given as the type argument. A struct that is not an enum is
 * rejected with a FormatException before Enum.Parse runs.
 */
using System;
using System.Reflection;

namespace Scalable
{
    public static class EnumHelper
    {
        public static T Parse<T>(string value) where T : struct
        {
            Type t = typeof(T);

            if (!t.GetTypeInfo().IsEnum)
            {
                throw new FormatException($"型 {t.FullName} は列挙体ではありません。");
            }

            return (T)Enum.Parse(t, value);
        }
    }
}
