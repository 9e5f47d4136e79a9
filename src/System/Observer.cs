/*
 * Adapts up to three delegates to IObserver<T>: Create wraps them in a private AnonymousObserver,
 * and each notification method forwards to its matching delegate.
 */
namespace System
{
    /// <summary>
    /// Builds observers from plain delegates; a null delegate ignores its notification.
    /// </summary>
    public static class Observer
    {
        /// <summary>
        /// Private, so callers only ever hold it as IObserver&lt;T&gt;.
        /// </summary>
        class AnonymousObserver<T> : IObserver<T>
        {
            Action<T> onNext;
            Action<Exception> onError;
            Action onCompleted;

            /// <summary>
            /// Stores each delegate as given; any of the three may be null.
            /// </summary>
            public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
            {
                this.onNext = onNext;
                this.onError = onError;
                this.onCompleted = onCompleted;
            }

            public void OnNext(T value)
            {
                if (onNext != null)
                    onNext(value);
            }

            public void OnError(Exception error)
            {
                if (onError != null)
                    onError(error);
            }

            public void OnCompleted()
            {
                if (onCompleted != null)
                    onCompleted();
            }
        }

        /// <summary>
        /// Arguments are not checked; passing all three null yields an observer that does nothing.
        /// </summary>
        public static IObserver<T> Create<T>(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            return new AnonymousObserver<T>(onNext, onError, onCompleted);
        }
    }
}
