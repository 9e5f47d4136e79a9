/*
 * Acts as both observer and observable: every notification it receives is forwarded to the
 * observers currently registered with the base Observable. Completion and errors end the stream by
 * clearing those observers, while values leave them in place. An exception thrown by one observer
 * is logged through Unity and does not stop delivery to the others.
 */
using System;
using UnityEngine;

namespace System.Reactive.Subjects
{
    public class Subject<T> : Observable<T>, IObserver<T>
    {
        public Subject()
        {
        }

        public virtual void OnCompleted()
        {
            // Iterates a copy, so observers added or removed during a callback do not affect this
            // pass.
            var observers = Observers.ToArray();

            foreach (var observer in observers)
            {
                try
                {
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            Observers.Clear();
        }

        public virtual void OnError(Exception e)
        {
            var observers = Observers.ToArray();

            foreach (var observer in observers)
            {
                try
                {
                    observer.OnError(e);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }

            // Errors end the stream: the observers are dropped once the error has been delivered,
            // with no OnCompleted after it.
            Observers.Clear();
        }

        public virtual void OnNext(T value)
        {
            var observers = Observers.ToArray();

            foreach (var observer in observers)
            {
                try
                {
                    observer.OnNext(value);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
