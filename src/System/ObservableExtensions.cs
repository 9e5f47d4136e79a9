/*
 * Adds delegate-based Subscribe overloads to any IObservable, each wrapping the given handlers
 * into one observer through Observer.Create and returning the subscription handle.
 */
using System.Reactive.Linq;

namespace System
{
    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<TSource>(this IObservable<TSource> source, Action<TSource> onNext)
        {
            // No error or completion handler is given here, so both are passed as null.
            return source.Subscribe(Observer.Create(onNext, null, null));
        }

        public static IDisposable Subscribe<TSource>(this IObservable<TSource> source, Action<TSource> onNext, Action<Exception> onError)
        {
            return source.Subscribe(Observer.Create(onNext, onError, null));
        }

        public static IDisposable Subscribe<TSource>(this IObservable<TSource> source, Action<TSource> onNext, Action<Exception> onError, Action onCompleted)
        {
            return source.Subscribe(Observer.Create(onNext, onError, onCompleted));
        }
    }
}
