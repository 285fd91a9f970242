/*
 * Applies a function to a reference only when it is non-null, and otherwise returns the fallback,
 * which is default(R) unless one is given.
 */
using System;

namespace Scalable
{
    public static class GenericExtensions
    {
        public static R GetOrElse<T, R>(
                this T target, Func<T, R> f,
                R defaultValue = default(R))
            where T : class
        {
            return target != null
                ? f(target)
                : defaultValue;
        }
    }
}
