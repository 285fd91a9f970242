using System;

namespace Scalable
{
    public static class Option
    {
        public static Option<T> Create<T>(T value)
        {
            // A null reference becomes None instead of Some(null).
            return value != null ? new Option<T>(value) : Option<T>.None;
        }

        public static Option<T> Create<T>(T? value)
            where T: struct
        {
            // A nullable without a value becomes None. Otherwise the value is unwrapped.
            return value != null ? new Option<T>(value.Value) : Option<T>.None;
        }

        public static Option<T> Some<T>(T value)
        {
            // Some wraps whatever it is given, with no null check.
            return new Option<T>(value);
        }

        public static Option<PlaceHolder> None => Option<PlaceHolder>.None;

        /// <summary>
        /// Select, SelectMany and Where let Option take part in LINQ query syntax.
        /// </summary>
        public static Option<R> Select<S, R>(this Option<S> source, Func<S, R> selector)
        {
            return source.Map(selector);
        }

        public static Option<R> SelectMany<S, C, R>(this Option<S> source, Func<S, Option<C>> collectionSelector, Func<S, C, R> resultSelector)
        {
            return source.Bind(s => collectionSelector(s).Map(c => resultSelector(s, c)));
        }

        public static Option<T> Where<T>(this Option<T> source, Func<T, bool> predicate)
        {
            return source.Filter(predicate);
        }

        public static Option<T> Filter<T>(this Option<T> source, Func<T, bool> predicate)
        {
            // Keeps the same instance when the predicate holds. Otherwise, and for None, it
            // returns None.
            return source.Match(
                v => predicate(v) ? source : Option<T>.None,
                () => Option<T>.None);
        }
    }
}
