/*
 * General helpers. They include Add overloads for tuple collections, eager and lazy sequence
 * operators, reflection-based property reading, clamping of nullable ints, in-place sorting of an
 * ObservableCollection, and Rx operators. The Rx operators drop empty Option values or resubscribe
 * after errors or empty results. Both retry families build an observable inside Defer that refers
 * to itself. On failure it returns itself, optionally behind a delay, so each subscriber gets its
 * own retry counter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reflection;

namespace Scalable.Extensions
{
    #region CollectionExtension

    public static class CollectionExtension
    {
        /// <summary>
        /// Lets a collection initializer take bare pairs, such as new
        /// List&lt;Tuple&lt;int,string&gt;&gt; { {1,"a"} }, since initializer braces call any
        /// accessible Add, extension methods included.
        /// </summary>
        public static void Add<T1, T2>
            (
                this ICollection<Tuple<T1, T2>> collection,
                T1 item1, T2 item2
            )
        {
            collection.Add(Tuple.Create(item1, item2));
        }

        public static void Add<T1, T2, T3>
            (
                this ICollection<Tuple<T1, T2, T3>> collection,
                T1 item1, T2 item2, T3 item3
            )
        {
            collection.Add(Tuple.Create(item1, item2, item3));
        }
    }

    #endregion

    #region EnumerableExtension

    public static class EnumerableExtension
    {
        /// <summary>
        /// Yields sliding windows. For size 3 over 1,2,3,4 it yields [1,2,3] then [2,3,4], and
        /// fewer than 3 items yield nothing. Being an iterator, it throws its argument exceptions
        /// only when enumeration starts, not at the call.
        /// </summary>
        public static IEnumerable<T[]> Windowed<T>
            (
                this IEnumerable<T> source, 
                int windowSize
            )
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (windowSize <= 0)
            {
                throw new ArgumentException(
                    $"{nameof(windowSize)} には 1以上の整数を指定してください。");
            }

            // Ring buffer holding the last windowSize items. Each yielded window is a fresh array,
            // so callers may keep it after the next item arrives.
            var buffer = new T[windowSize];

            // バッファに格納導に利用する、前方のデータ数を数える
            var pos = windowSize - 1;

            // バッファに格納する位置を指すカーソル
            var index = 0;
            using (var e = source.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    // After the write, index points at the oldest slot. With size 3, item 4
                    // overwrites slot 0 and index becomes 1.
                    buffer[index] = e.Current;
                    index = (index + 1) % windowSize;

                    if (pos == 0)
                    {
                        var ret = new T[windowSize];
                        for (int i = 0; i < windowSize; i++)
                        {
                            // Reads from the oldest slot onward. For buffer [4,2,3] and index 1
                            // this gives buffer[1], buffer[2], buffer[0], which is [2,3,4].
                            ret[i] = buffer[((index + i) % windowSize)];
                        }

                        yield return ret;
                    }
                    else
                    {
                        pos -= 1;
                    }
                }
            }
        }

        /// <summary>
        /// Any stops after the first element, so only one item of the source is pulled.
        /// </summary>
        public static bool IsEmpty<T>(this IEnumerable<T> source) => source.Any() == false;

        /// <summary>
        /// Returns the zero-based position of the first match, or -1 when nothing matches or the
        /// source is empty. It runs eagerly and stops at the first match.
        /// </summary>
        public static int FindIndex<T>
            (
                this IEnumerable<T> source,
                Predicate<T> match
            )
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (match == null)
            {
                throw new ArgumentNullException(nameof(match));
            }

            using (var e = source.GetEnumerator())
            {
                int index = -1;
                while (e.MoveNext())
                {
                    index += 1;
                    if (match(e.Current))
                    {
                        return index;
                    }
                }

                return -1;
            }
        }

        /// <summary>
        /// Runs eagerly and keeps source order. Item1 gets the matching items and Item2 the rest,
        /// so an empty source gives two empty lists.
        /// </summary>
        public static Tuple<List<T>, List<T>> Partition<T>
            (
                this IEnumerable<T> source,
                Predicate<T> match
            )
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            var l1 = new List<T>();
            var l2 = new List<T>();
            using (var e = source.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    (match(e.Current) ? l1 : l2).Add(e.Current);
                }
            }

            return Tuple.Create(l1, l2);
        }

        /// <summary>
        /// Runs action on every item in order, right away. Its null checks also throw immediately,
        /// unlike those in Do.
        /// </summary>
        public static void ForEach<T>
            (
                this IEnumerable<T> source,
                Action<T> action
            )
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            using (var e = source.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    action(e.Current);
                }
            }
        }

        /// <summary>
        /// Lazy: action runs on each item only as it is pulled. Nothing runs until enumeration,
        /// enumerating twice runs the actions twice, and the null checks are also deferred.
        /// </summary>
        public static IEnumerable<T> Do<T>
            (
                this IEnumerable<T> source,
                Action<T> action
            )
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            using (var e = source.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    action(e.Current);
                    yield return e.Current;
                }
            }
        }
    }

    #endregion

    #region GenericExtension

    public static class GenericExtension
    {
        /// <summary>
        /// Prepends value to collection lazily, so 1.Cons(new[]{2,3}) yields 1,2,3. The null check
        /// on collection fires only once enumeration starts.
        /// </summary>
        public static IEnumerable<T> Cons<T>
            (
                this T value,
                IEnumerable<T> collection
            )
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            yield return value;

            using (var en = collection.GetEnumerator())
            {
                while (en.MoveNext())
                {
                    yield return en.Current;
                }
            }
        }

        /// <summary>
        /// Reads a property by name through reflection. GetDeclaredProperty looks only at
        /// properties declared on the runtime type itself, so a property inherited from a base
        /// class leads to the "not found" ArgumentException.
        /// </summary>
        public static object GetPropertyValue(this object obj, string propertyName)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException(
                    $"プロパティ名が指定されていません。",
                    nameof(propertyName));
            }

            var prop = obj.GetType().GetTypeInfo().GetDeclaredProperty(propertyName);
            if (prop == null)
            {
                throw new ArgumentException(
                    $"プロパティ {propertyName} が存在しません。",
                    nameof(propertyName));
            }

            return prop.GetValue(obj);
        }
    }

    #endregion

    #region NumericExtensions

    public static class NumericExtensions
    {
        /// <summary>
        /// Null passes through unchanged; any other value is bounded: Clamp(5,10,20) gives 10 and
        /// Clamp(25,10,20) gives 20. The max check runs last, so with min &gt; max the result is
        /// max: Clamp(5,10,3) gives 3.
        /// </summary>
        public static int? Clamp
            (
                this int? value,
                int min,
                int max
            )
        {
            if (value.HasValue == false) return value;

            var num = value ?? 0;
            if (num < min)
            {
                num = min;
            }

            if (num > max)
            {
                num = max;
            }

            return num;
        }
    }

    #endregion

    #region ObservableCollectionExtension

    public static class ObservableCollectionExtension
    {
        /// <summary>
        /// Reorders in place with Move so bound views see moves instead of a reset. Equal items
        /// are searched from the current position onward, so placed items are not moved again.
        /// </summary>
        public static void Sort<T>
            (
                this ObservableCollection<T> collection,
                Comparison<T> comparison
            )
        {
            // Sorts a separate copy, so the collection changes only through the Move calls below.
            var lst = new List<T>(collection);
            lst.Sort(comparison);

            for (int i = 0; i < lst.Count; i++)
            {
                // The search starts at i because positions before i already hold their sorted
                // items. The item is always found, since lst holds the same items. For [c,a,b],
                // Move(1,0) then Move(2,1) yields [a,b,c].
                var j = i;
                while (!EqualityComparer<T>.Default.Equals(collection[j], lst[i])) j++;
                collection.Move(j, i);
            }
        }
    }

    #endregion

    #region ObservableExtension

    public static class ObservableExtension
    {
        /// <summary>
        /// Runs each item through selector and forwards only the values of Some results; None
        /// results are dropped. Errors and completion pass straight through.
        /// </summary>
        public static IObservable<TResult> Choose<TSource, TResult>
            (
                this IObservable<TSource> source,
                Func<TSource, Option<TResult>> selector
            )
        {
            return Observable.Create<TResult>(
                observer => source.Subscribe(
                    x => selector(x).Match(v => observer.OnNext(v), () => { }),
                    ex => observer.OnError(ex),
                    () => observer.OnCompleted()
                    )
                );
        }

        /// <summary>
        /// The overloads below fill in defaults for the five-argument version: a zero delay,
        /// Int32.MaxValue attempts, and Scheduler.Default for timing the delay.
        /// </summary>
        public static IObservable<TSource> OnErrorRetry<TSource, TException>
            (
                this IObservable<TSource> source,
                Action<TException> onError
            )
            where TException : Exception
        {
            return source.OnErrorRetry(onError, TimeSpan.Zero);
        }

        public static IObservable<TSource> OnErrorRetry<TSource, TException>
            (
                this IObservable<TSource> source,
                Action<TException> onError,
                TimeSpan delay
            )
            where TException : Exception
        {
            return source.OnErrorRetry(onError, Int32.MaxValue, delay);
        }

        public static IObservable<TSource> OnErrorRetry<TSource, TException>
            (
                this IObservable<TSource> source,
                Action<TException> onError,
                int retryCount
            )
            where TException : Exception
        {
            return source.OnErrorRetry(onError, retryCount, TimeSpan.Zero);
        }

        public static IObservable<TSource> OnErrorRetry<TSource, TException>
            (
                this IObservable<TSource> source,
                Action<TException> onError,
                int retryCount,
                TimeSpan delay
            )
            where TException : Exception
        {
            return source.OnErrorRetry(onError, retryCount, delay, Scheduler.Default);
        }

        /// <summary>
        /// Only TException is caught, and other exceptions reach the subscriber unchanged. onError
        /// runs for every caught error, including the last. retryCount counts total subscriptions:
        /// with 3, the source runs three times and the third error is rethrown. With 0 or 1 the
        /// first error is rethrown. Items emitted before an error have already been delivered.
        /// </summary>
        public static IObservable<TSource> OnErrorRetry<TSource, TException>
            (
                this IObservable<TSource> source,
                Action<TException> onError,
                int retryCount,
                TimeSpan delay,
                IScheduler delayScheduler
            )
            where TException : Exception
        {
            return Observable.Defer(
                () =>
                {
                    // A negative delay is treated as no delay.
                    var onErrorDelay = delay.Ticks < 0 ? TimeSpan.Zero : delay;
                    var dueTimePlaceholer = Observable.Empty<TSource>();
                    var count = 0;

                    IObservable<TSource> self = null;

                    self = source.Catch<TSource, TException>(
                        ex =>
                        {
                            onError(ex);
                            if(++count >= retryCount)
                            {
                                return Observable.Throw<TSource>(ex);
                            }

                            // Resubscribing goes through the current-thread trampoline instead of
                            // nesting inside the failing call. With a delay, the empty sequence
                            // completes after onErrorDelay, and Concat then subscribes to self.
                            return onErrorDelay == TimeSpan.Zero
                                ? self.SubscribeOn(Scheduler.CurrentThread)
                                : dueTimePlaceholer.Delay(onErrorDelay, delayScheduler)
                                    .Concat(self)
                                    .SubscribeOn(Scheduler.CurrentThread);
                        }
                    );

                    return self;
                }
            );
        }

        /// <summary>
        /// These overloads fill in the same defaults as OnErrorRetry: zero delay, Int32.MaxValue
        /// attempts and Scheduler.Default.
        /// </summary>
        public static IObservable<Option<TSource>> OnOptionRetry<TSource>
            (
                this IObservable<Option<TSource>> source,
                Action onOption
            )
        {
            return source.OnOptionRetry(onOption, TimeSpan.Zero);
        }

        public static IObservable<Option<TSource>> OnOptionRetry<TSource>
            (
                this IObservable<Option<TSource>> source,
                Action onOption,
                TimeSpan delay
            )
        {
            return source.OnOptionRetry(onOption, Int32.MaxValue, delay);
        }

        public static IObservable<Option<TSource>> OnOptionRetry<TSource>
            (
                this IObservable<Option<TSource>> source,
                Action onOption,
                int retryCount
            )
        {
            return source.OnOptionRetry(onOption, retryCount, TimeSpan.Zero);
        }

        public static IObservable<Option<TSource>> OnOptionRetry<TSource>
            (
                this IObservable<Option<TSource>> source,
                Action onOption,
                int retryCount,
                TimeSpan delay
            )
        {
            return source.OnOptionRetry(onOption, retryCount, delay, Scheduler.Default);
        }

        /// <summary>
        /// Each None calls onOption and then subscribes to the source again. After retryCount Nones
        /// it emits None instead of retrying, so with 3, two retries happen and the third None is
        /// passed on. The retry is merged by SelectMany, so the first subscription stays live. For
        /// a source that emits one value and completes, this amounts to re-running it.
        /// </summary>
        public static IObservable<Option<TSource>> OnOptionRetry<TSource>
            (
                this IObservable<Option<TSource>> source,
                Action onOption,
                int retryCount,
                TimeSpan delay,
                IScheduler delayScheduler
            )
        {
            return Observable.Defer(
                () =>
                {
                    var onErrorDelay = delay.Ticks < 0 ? TimeSpan.Zero : delay;
                    var dueTimePlaceholer = Observable.Empty<Option<TSource>>();
                    var count = 0;

                    IObservable<Option<TSource>> self = null;

                    self = source.SelectMany(
                        x => x.Match<IObservable<Option<TSource>>>(
                            v => Observable.Return(Option.Some(v)),
                            () =>
                            {
                                onOption();
                                if(++count < retryCount)
                                {
                                    return
                                        onErrorDelay == TimeSpan.Zero
                                        ? self.SubscribeOn(Scheduler.CurrentThread)
                                        : dueTimePlaceholer.Delay(onErrorDelay, delayScheduler)
                                            .Concat(self)
                                            .SubscribeOn(Scheduler.CurrentThread);
                                }

                                return Observable.Return<Option<TSource>>(Option.None);
                            }
                        )
                    );

                    return self;
                }
            );
        }

        // Ref: https://code.msdn.microsoft.com/windowsdesktop/Rx-retry-with-delay-cc8e86ca
        public static IObservable<T> RetryWithDelay<T>
            (
                this IObservable<T> source,
                TimeSpan timeSpan
            )
        {
            // Retries forever, so a source error never reaches the subscriber.
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (timeSpan < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(timeSpan));
            }

            // A zero delay resubscribes at once on every error.
            if (timeSpan == TimeSpan.Zero)
            {
                return Observable.Retry(source);
            }

            else
            {
                // Catch handles the first failure by switching to Timer-then-source, and Retry
                // repeats that pair, so every later failure also waits. With 2s, a failure at t
                // restarts the source at t+2s, and another failure waits a further 2s.
                return Observable
                    .Catch(source, Observable
                        .SelectMany(Observable.Timer(timeSpan), _ => source)
                        .Retry());
            }
        }
    }

    #endregion
}
