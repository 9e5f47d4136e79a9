/*
 * Keeps a list of observers. Subscribe registers each observer at most once and returns a handle
 * whose Dispose removes it from that same list. Sending values is left to subclasses through
 * Observers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace System
{
    public class Observable<T> : IObservable<T>
    {
        List<IObserver<T>> observers = new List<IObserver<T>>();
        protected List<IObserver<T>> Observers { get { return observers; } }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            // Contains uses the observer's equality, so subscribing an already listed observer
            // throws instead of adding a duplicate.
            if (!observers.Contains(observer))
            {
                observers.Add(observer);
                return new Subscription(observer, this);
            }
            else
            {
                throw new Exception("Observer is already registered");
            }
        }

        private class Subscription : IDisposable
        {
            Observable<T> owner;
            IObserver<T> observer;
            public Subscription(IObserver<T> observer, Observable<T> owner)
            {
                this.observer = observer;
                this.owner = owner;
            }

            public void Dispose()
            {
                // Disposing twice does no harm, because the second Remove finds nothing to remove.
                if (owner != null && observer != null) owner.observers.Remove(observer);
            }
        }
    }
}
