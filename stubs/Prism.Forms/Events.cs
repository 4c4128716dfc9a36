// Stand-in for Prism.Forms (Prism.Events): the event aggregator. Subscribers are held weakly, as
// Prism does by default, so a view model that is gone stops receiving.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var found))
                    _events[typeof(TEventType)] = found = new TEventType();
                return (TEventType)found;
            }
        }
    }

    public abstract class EventBase
    {
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        class Subscription
        {
            public WeakReference Target;
            public object StrongTarget;
            public MethodInfo Method;
        }

        readonly List<Subscription> _subscriptions = new List<Subscription>();

        public void Subscribe(Action<TPayload> action)
        {
            var subscription = new Subscription { Method = action.Method };
            // A static or compiler-generated method keeps its target alive for good, whereas
            // Prism's default subscription holds every target weakly.
            if (action.Target == null || action.Method.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute)))
                subscription.StrongTarget = action.Target;
            else
                subscription.Target = new WeakReference(action.Target);
            lock (_subscriptions)
                _subscriptions.Add(subscription);
        }

        public void Publish(TPayload payload)
        {
            List<Subscription> current;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Target != null && !s.Target.IsAlive);
                current = new List<Subscription>(_subscriptions);
            }
            foreach (var subscription in current)
            {
                var target = subscription.Target != null ? subscription.Target.Target : subscription.StrongTarget;
                if (subscription.Target != null && target == null)
                    continue;
                // Reflection wraps a subscriber's exception in TargetInvocationException, whereas
                // Prism invokes the delegate itself.
                subscription.Method.Invoke(target, new object[] { payload });
            }
        }
    }
}
