/*
 * Provides an optional-value type and LINQ-style helpers over it. Option<T> stores a value
 * together with an IsSome flag, and its default value is None; Map, Bind and Match branch on that
 * flag. The static Option class builds instances, with Create turning null into None, and supplies
 * Select, SelectMany and Where so that query syntax works on options. A typeless Option.None
 * converts implicitly to any Option<T>.
 */
using System;

namespace Scalable
{
    public static class Option
    {
        public static Option<T> Create<T>(T value)
        {
            // A null reference, or a null Nullable held in T, gives None; a non-nullable value
            // type is never null here, so it always gives Some.
            return value != null ? new Option<T>(value) : Option<T>.None;
        }

        public static Option<T> Create<T>(T? value)
            where T: struct
        {
            return value != null ? new Option<T>(value.Value) : Option<T>.None;
        }

        /// <summary>
        /// Unlike Create, this wraps even null and produces a Some that holds null.
        /// </summary>
        public static Option<T> Some<T>(this T value)
        {
            return new Option<T>(value);
        }

        /// <summary>
        /// Option&lt;PlaceHolder&gt;.None carries no element type, so returning Option.None
        /// compiles for any Option&lt;T&gt; through the implicit conversion at the end of the
        /// struct.
        /// </summary>
        public static Option<PlaceHolder> None => Option<PlaceHolder>.None;

        public static Option<R> Select<S, R>(this Option<S> source, Func<S, R> selector)
        {
            return source.Map(selector);
        }

        public static Option<R> SelectMany<S, C, R>(this Option<S> source, Func<S, Option<C>> collectionSelector, Func<S, C, R> resultSelector)
        {
            // Both selectors run only when the source and the inner option are Some; e.g. from a
            // in Some(2) from b in Some(3) select a + b yields Some(5), and None at either step
            // yields None.
            return source.Bind(s => collectionSelector(s).Map(c => resultSelector(s, c)));
        }

        public static Option<T> Where<T>(this Option<T> source, Func<T, bool> predicate)
        {
            return source.Filter(predicate);
        }

        public static Option<T> Filter<T>(this Option<T> source, Func<T, bool> predicate)
        {
            // A Some that passes the predicate keeps the original instance; a failing predicate or
            // a None source gives None.
            return source.Match(
                v => predicate(v) ? source : Option<T>.None,
                () => Option<T>.None);
        }
    }

    public struct Option<T> : IEquatable<Option<T>>
    {
        private readonly T value;

        public Option(T value)
        {
            this.value = value;
            // Only this constructor sets IsSome, so every default-initialized Option<T> is None.
            IsSome = true;
        }

        public static Option<T> None => default(Option<T>);

        public bool IsSome { get; }

        public bool IsNone => !IsSome;

        /// <summary>
        /// Reading Value on None throws; GetOr and Match avoid that.
        /// </summary>
        public T Value => IsSome ? value : throw new InvalidOperationException("The option has no value.");

        public R Match<R>(Func<T, R> some, Func<R> none) => IsSome ? some(value) : none();

        public void Match(Action<T> some, Action none)
        {
            if (IsSome) some(value); else none();
        }

        public Option<R> Map<R>(Func<T, R> f) => IsSome ? new Option<R>(f(value)) : Option<R>.None;

        public Option<R> Bind<R>(Func<T, Option<R>> f) => IsSome ? f(value) : Option<R>.None;

        public T GetOr(T defaultValue) => IsSome ? value : defaultValue;

        public bool Equals(Option<T> other) =>
            IsSome == other.IsSome && (IsNone || System.Collections.Generic.EqualityComparer<T>.Default.Equals(value, other.value));

        public override bool Equals(object obj) => obj is Option<T> o && Equals(o);

        /// <summary>
        /// None hashes to -1 and a Some holding null hashes to 0.
        /// </summary>
        public override int GetHashCode() => IsSome ? (value?.GetHashCode() ?? 0) : -1;

        public static bool operator ==(Option<T> a, Option<T> b) => a.Equals(b);

        public static bool operator !=(Option<T> a, Option<T> b) => !a.Equals(b);

        public static implicit operator Option<T>(Option<PlaceHolder> none) => None;
    }
}
