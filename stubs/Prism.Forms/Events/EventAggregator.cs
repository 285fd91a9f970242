// Stand-in for Prism's event aggregator (Prism.Events): one event object per event type; Publish
// calls every subscriber on the publishing thread.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, object> events = new Dictionary<Type, object>();

        public TEventType GetEvent<TEventType>() where TEventType : new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out var found))
                {
                    found = new TEventType();
                    events.Add(typeof(TEventType), found);
                }
                return (TEventType)found;
            }
        }
    }

    public class PubSubEvent<TPayload>
    {
        private readonly List<Action<TPayload>> subscribers = new List<Action<TPayload>>();

        /// <summary>
        /// Disposing the returned token ends the subscription.
        /// </summary>
        public IDisposable Subscribe(Action<TPayload> action)
        {
            lock (subscribers)
            {
                // The action is held by a strong reference until the token is disposed, unlike
                // Prism, whose default Subscribe holds it weakly so a collected subscriber drops
                // out.
                subscribers.Add(action);
            }
            return new Subscription(() =>
            {
                lock (subscribers)
                {
                    subscribers.Remove(action);
                }
            });
        }

        public void Publish(TPayload payload)
        {
            Action<TPayload>[] current;
            lock (subscribers)
            {
                current = subscribers.ToArray();
            }
            foreach (var action in current)
            {
                action(payload);
            }
        }

        private class Subscription : IDisposable
        {
            private Action unsubscribe;

            public Subscription(Action unsubscribe)
            {
                this.unsubscribe = unsubscribe;
            }

            public void Dispose()
            {
                unsubscribe?.Invoke();
                unsubscribe = null;
            }
        }
    }
}
