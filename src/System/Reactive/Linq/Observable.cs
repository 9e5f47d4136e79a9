/*
 * Supplies LINQ-style operators for observables. Each operator builds an intermediate subject,
 * subscribes it to the source before returning, and hands it back as the new observable, so values
 * are pushed through a chain of these subjects as they arrive, with nothing buffered. Values
 * pushed before anyone subscribes to the returned observable reach no observer, though stateful
 * subjects still update their state. Several subjects keep per-chain state, such as a running
 * total, the last key or an index counter, and that state is shared by every observer of one
 * returned observable.
 */
using System.Reactive.Subjects;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace System.Reactive.Linq
{
    public static class Observable
    {
        /// <summary>
        /// Keeps a running value: each source value is folded into currentValue with the
        /// accumulator and the new total is sent on. With a seed of 0 and addition, the inputs 1,
        /// 2, 3 emit 1, 3, 6.
        /// </summary>
        class AggregateSubject<TSource, TAccumulate> : System.Observable<TAccumulate>, IObserver<TSource>
        {
            TAccumulate currentValue;
            Func<TAccumulate, TSource, TAccumulate> accumulator;
            public AggregateSubject(TAccumulate seed, Func<TAccumulate, TSource, TAccumulate> accumulator)
            {
                this.currentValue = seed;
                this.accumulator = accumulator;
            }

            public void OnCompleted()
            {
                foreach (var observer in Observers)
                    observer.OnCompleted();
                Observers.Clear();
            }

            public void OnError(Exception error)
            {
                // Observers see OnError alone; they are dropped right after, with no OnCompleted.
                foreach (var observer in Observers)
                    observer.OnError(error);

                Observers.Clear();
            }

            public void OnNext(TSource value)
            {
                // The total is updated even when no observer is subscribed, so earlier values
                // still count toward later results.
                currentValue = accumulator(currentValue, value);

                foreach (var observer in Observers)
                    observer.OnNext(currentValue);
            }
        }

        /// <summary>
        /// The first value is the seed, so it is emitted as it is and the accumulator starts with
        /// the second.
        /// </summary>
        public static IObservable<TSource> Aggregate<TSource>(this IObservable<TSource> source, Func<TSource, TSource, TSource> accumulator)
        {
            // Closure flag owned by this one subject. It makes the first value replace the
            // default(TSource) seed instead of being combined with it, so with addition 1, 2, 3
            // emit 1, 3, 6.
            bool first = true;
            var subj = new AggregateSubject<TSource, TSource>(default(TSource), (a, x) =>
            {
                if (first)
                {
                    first = false;
                    return x;
                }
                return accumulator(a, x);
            });
            source.Subscribe(subj);
            return subj;
        }

        public static IObservable<TAccumulate> Aggregate<TSource, TAccumulate>(this IObservable<TSource> source, TAccumulate seed, Func<TAccumulate, TSource, TAccumulate> accumulator)
        {
            var subj = new AggregateSubject<TSource, TAccumulate>(seed, accumulator);
            source.Subscribe(subj);
            return subj;
        }

        /// <summary>
        /// Passes a value only when its key differs from the key of the last value passed on, so
        /// keys A, A, B, A emit A, B, A. Only one key is remembered, not every key seen.
        /// </summary>
        class DistinctObservable<TSource, TKey> : Subject<TSource>
        {
            TKey lastValue;
            Func<TSource, TKey> keySelector;
            IEqualityComparer<TKey> comparer;
            /// <summary>
            /// Lets the very first value through even if its key equals default(TKey), the initial
            /// lastValue. When no comparer is given, EqualityComparer&lt;TKey&gt;.Default is used.
            /// </summary>
            bool first = true;
            public DistinctObservable(Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer)
            {
                this.keySelector = keySelector;
                this.comparer = comparer;
            }

            public override void OnNext(TSource value)
            {
                var key = keySelector(value);
                if (first || (comparer != null && !comparer.Equals(lastValue, key)) || (comparer == null && !EqualityComparer<TKey>.Default.Equals(lastValue, key)))
                {
                    first = false;
                    lastValue = key;
                    base.OnNext(value);
                }
            }
        }

        public static IObservable<TSource> Distinct<TSource, TKey>(this IObservable<TSource> source, Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer)
        {
            var subs = new DistinctObservable<TSource, TKey>(keySelector, comparer);
            source.Subscribe(subs);
            return subs;
        }

        public static IObservable<TSource> Distinct<TSource, TKey>(this IObservable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var subs = new DistinctObservable<TSource, TKey>(keySelector, null);
            source.Subscribe(subs);
            return subs;
        }


        public static IObservable<TSource> Distinct<TSource>(this IObservable<TSource> source, IEqualityComparer<TSource> comparer)
        {
            // Identity key selector, so the values themselves are compared.
            var subs = new DistinctObservable<TSource, TSource>(s => s, comparer);
            source.Subscribe(subs);
            return subs;
        }


        public static IObservable<TSource> Distinct<TSource>(this IObservable<TSource> source)
        {
            var subs = new DistinctObservable<TSource, TSource>(s => s, null);
            source.Subscribe(subs);
            return subs;
        }

        /// <summary>
        /// Takes values and errors from other through the constructor subscription and values from
        /// source through the operator's subscription, emitting both in arrival order. Only onNext
        /// and onError are passed for other, while completion from source still reaches
        /// Subject.OnCompleted and ends the merged stream.
        /// </summary>
        class MergeSubject<TSource> : Subject<TSource>
        {
            public MergeSubject(IObservable<TSource> other)
            {
                other.Subscribe(s => OnNext(s), e => OnError(e));
            }
        }

        public static IObservable<TSource> Merge<TSource>(this IObservable<TSource> source, IObservable<TSource> other)
        {
            var subj = new MergeSubject<TSource>(other);
            source.Subscribe(subj);
            return subj;
        }

        /// <summary>
        /// Maps each value through one of two selectors: the indexed one when it is set, otherwise
        /// the plain one.
        /// </summary>
        class SelectSubject<TSource, TResult> : System.Observable<TResult>, IObserver<TSource>
        {
            Func<TSource, int, TResult> selector;
            Func<TSource, TResult> plainSelector;
            /// <summary>
            /// Starts at -1 so the first value gets index 0; it advances only when the indexed
            /// selector is used.
            /// </summary>
            int count = -1;
            public SelectSubject(Func<TSource, int, TResult> selector, Func<TSource, TResult> plainSelector)
            {
                this.selector = selector;
                this.plainSelector = plainSelector;
            }

            public void OnCompleted()
            {
                // Copies the observers before notifying, so callbacks that unsubscribe do not
                // disturb the loop.
                var observers = Observers.ToArray();

                foreach (var observer in observers)
                    observer.OnCompleted();
            }

            public void OnError(Exception e)
            {
                var observers = Observers.ToArray();

                foreach (var observer in observers)
                    observer.OnError(e);

                Observers.Clear();
            }

            public void OnNext(TSource value)
            {
                var r = selector == null ? plainSelector(value) : selector(value, ++count);
                var observers = Observers.ToArray();
                foreach (var observer in observers)
                    observer.OnNext(r);
            }
        }

        public static IObservable<TResult> Select<TSource, TResult>(this IObservable<TSource> source, Func<TSource, int, TResult> selector)
        {
            var subs = new SelectSubject<TSource, TResult>(selector, null);
            source.Subscribe(subs);
            return subs;
        }

        public static IObservable<TResult> Select<TSource, TResult>(this IObservable<TSource> source, Func<TSource, TResult> selector)
        {
            var subs = new SelectSubject<TSource, TResult>(null, selector);
            source.Subscribe(subs);
            return subs;
        }

        /// <summary>
        /// Holds a subscription handle that is filled in after a callback capturing the proxy has
        /// been created, so the callback can dispose the very subscription it belongs to. Dispose
        /// does nothing while the handle is still null, for instance if the callback runs before
        /// Subscribe has returned.
        /// </summary>
        class DisposableProxy : IDisposable
        {
            public IDisposable disposable;

            public void Dispose()
            {
                if (disposable != null)
                    disposable.Dispose();
            }
        }

        /// <summary>
        /// For each source value, subscribes to the inner observable selected for it and emits
        /// resultSelector(sourceValue, innerValue) for each inner value. Only one inner
        /// subscription is kept: a new source value disposes the previous one, so after outer
        /// values a then b, values from a's inner stream are no longer emitted.
        /// </summary>
        class SelectManySubject<TSource, TCollection, TResult> : System.Observable<TResult>, IObserver<TSource>
        {
            Func<TSource, TCollection, TResult> resultSelector;
            Func<TSource, IObservable<TCollection>> collectionSelector;
            DisposableProxy currentSubscription;
            public SelectManySubject(Func<TSource, IObservable<TCollection>> collectionSelector, Func<TSource, TCollection, TResult> resultSelector)
            {
                this.collectionSelector = collectionSelector;
                this.resultSelector = resultSelector;
            }

            public void OnCompleted()
            {
                var observers = Observers.ToArray();
                foreach (var observer in observers)
                    observer.OnCompleted();
                Observers.Clear();
            }

            public void OnError(Exception e)
            {
                var observers = Observers.ToArray();

                foreach (var observer in observers)
                    observer.OnError(e);

                Observers.Clear();
            }

            public void OnNext(TSource value)
            {
                if (currentSubscription != null)
                    currentSubscription.Dispose();

                var collection = collectionSelector(value);
                currentSubscription = new DisposableProxy();
                currentSubscription.disposable = collection.Subscribe(v =>
                {
                    // value is captured from this OnNext call, pairing each inner value with the
                    // outer value that selected its stream.
                    var r = resultSelector(value, v);
                    var observers = Observers.ToArray();
                    foreach (var observer in observers)
                        observer.OnNext(r);
                }, e =>
                {
                    // An inner error is reported as this subject's own error, which clears its
                    // observers, and then the inner subscription is disposed.
                    OnError(e);
                    currentSubscription.Dispose();
                });


            }
        }

        public static IObservable<TResult> SelectMany<TSource, TCollection, TResult>(this IObservable<TSource> source, Func<TSource, IObservable<TCollection>> collectionSelector, Func<TSource, TCollection, TResult> resultSelector)
        {
            var subs = new SelectManySubject<TSource, TCollection, TResult>(collectionSelector, resultSelector);
            source.Subscribe(subs);
            return subs;
        }

        public static IObservable<TOther> SelectMany<TSource, TOther>(this IObservable<TSource> source, IObservable<TOther> other)
        {
            // The same other observable is subscribed again for each source value, and its values
            // are emitted unchanged.
            var subs = new SelectManySubject<TSource, TOther, TOther>(s => other, (s, o) => o);
            source.Subscribe(subs);
            return subs;
        }

        public static IObservable<TResult> SelectMany<TSource, TResult>(this IObservable<TSource> source, Func<TSource, IObservable<TResult>> selector)
        {
            // Flattens, emitting the selected inner values as they are.
            var subs = new SelectManySubject<TSource, TResult, TResult>(selector, (s, r) => r);
            source.Subscribe(subs);
            return subs;
        }

        /// <summary>
        /// Forwards values and completes once count values have passed: with count 2, the second
        /// value is sent and then OnCompleted clears the observers.
        /// </summary>
        class TakeSubject<TSource> : Subject<TSource>
        {
            int count;
            public TakeSubject(int count)
            {
                this.count = count;
            }

            public override void OnNext(TSource value)
            {
                // The value is sent before the counter is checked, so the last allowed value still
                // reaches observers.
                base.OnNext(value);
                if (--count <= 0)
                    OnCompleted();
            }
        }

        public static IObservable<TSource> Take<TSource>(this IObservable<TSource> source, int count)
        {
            var subs = new TakeSubject<TSource>(count);
            source.Subscribe(subs);
            return subs;
        }

        /// <summary>
        /// Forwards source values until other produces any value; that value completes this subject
        /// and ends the subscription to other.
        /// </summary>
        class TakeUntilObservable<TSource, TOther> : Subject<TSource>
        {
            DisposableProxy subscription = new DisposableProxy();
            public TakeUntilObservable(IObservable<TSource> source, IObservable<TOther> other)
            {
                subscription.disposable = other.Subscribe(o =>
                {
                    OnCompleted();
                    subscription.Dispose();
                });
            }

            /// <summary>
            /// Completing, from either stream, also drops the subscription to the other stream.
            /// </summary>
            public override void OnCompleted()
            {
                base.OnCompleted();
                subscription.Dispose();
            }
        }

        public static IObservable<TSource> TakeUntil<TSource, TOther>(this IObservable<TSource> source, IObservable<TOther> other)
        {
            var subs = new TakeUntilObservable<TSource, TOther>(source, other);
            source.Subscribe(subs);
            return subs;
        }

        /// <summary>
        /// Checks the predicate in its own subscription to the source, separate from the one the
        /// operator method adds to forward values. When the predicate first returns false, the
        /// subject completes, clearing its observers, and drops its predicate subscription.
        /// </summary>
        class TakeWhileObservable<TSource> : Subject<TSource>
        {
            DisposableProxy subscription = new DisposableProxy();
            /// <summary>
            /// Starts at -1 so the first value is checked with index 0; every value seen is
            /// counted.
            /// </summary>
            int i = -1;
            public TakeWhileObservable(IObservable<TSource> source, Func<TSource, int, bool> predicate)
            {
                subscription.disposable = source.Subscribe(s =>
                {
                    if (!predicate(s, ++i))
                    {
                        OnCompleted();
                        subscription.Dispose();
                    }
                });
            }
        }

        public static IObservable<TSource> TakeWhile<TSource>(this IObservable<TSource> source, Func<TSource, bool> predicate)
        {
            // Wraps the plain predicate so that both overloads share one indexed implementation.
            var subs = new TakeWhileObservable<TSource>(source, (s, i) => predicate(s));
            source.Subscribe(subs);
            return subs;
        }

        public static IObservable<TSource> TakeWhile<TSource>(this IObservable<TSource> source, Func<TSource, int, bool> predicate)
        {
            var subs = new TakeWhileObservable<TSource>(source, predicate);
            source.Subscribe(subs);
            return subs;
        }


        class WhereSubject<TSource> : Subject<TSource>
        {
            Func<TSource, int, bool> predicate;
            Func<TSource, bool> plainPredicate;
            /// <summary>
            /// Advances for every value seen, not only accepted ones, and only when the indexed
            /// predicate is set: for inputs x, y, z the predicate gets indexes 0, 1, 2 whatever it
            /// returns.
            /// </summary>
            int count = -1;
            public WhereSubject(Func<TSource, int, bool> predicate, Func<TSource, bool> plainPredicate)
            {
                this.predicate = predicate;
                this.plainPredicate = plainPredicate;
            }

            public override void OnNext(TSource value)
            {
                // The Where overloads set exactly one of the two predicates, and the null checks
                // pick it.
                if ((predicate != null && predicate(value, ++count)) || (plainPredicate != null && plainPredicate(value)))
                    base.OnNext(value);
            }
        }

        public static IObservable<TSource> Where<TSource>(this IObservable<TSource> source, Func<TSource, int, bool> predicate)
        {
            var subs = new WhereSubject<TSource>(predicate, null);
            source.Subscribe(subs);
            return subs;
        }

        public static IObservable<TSource> Where<TSource>(this IObservable<TSource> source, Func<TSource, bool> predicate)
        {
            var subs = new WhereSubject<TSource>(null, predicate);
            source.Subscribe(subs);
            return subs;
        }
    }
}
