using System;
using System.Collections.Generic;
using System.Reflection;

namespace Milanor.Building.App.Droid.WeakEvents
{
    /// <summary>
    /// Stores, removes and invokes the subscriptions of the weak-event managers. The managers keep
    /// the dictionary; this class only works on it.
    /// </summary>
    internal static class EventManagerService
    {
        /// <summary>
        /// A static handler (null target) is stored without a subscriber reference; any other
        /// target is held through a WeakReference.
        /// </summary>
        internal static void AddEventHandler(string eventName, object handlerTarget, MethodInfo methodInfo, Dictionary<string, List<Subscription>> eventHandlers)
        {
            var doesContainSubscriptions = eventHandlers.TryGetValue(eventName, out var targets);
            if (!doesContainSubscriptions || targets == null)
            {
                targets = new List<Subscription>();
                eventHandlers.Add(eventName, targets);
            }

            if (handlerTarget == null)
                targets.Add(new Subscription(null, methodInfo));
            else
                targets.Add(new Subscription(new WeakReference(handlerTarget), methodInfo));
        }

        /// <summary>
        /// Removes one subscription with the same target and method under the same event name, as
        /// removing a handler from a plain event removes one of its copies.
        /// </summary>
        internal static void RemoveEventHandler(string eventName, object handlerTarget, MemberInfo methodInfo, Dictionary<string, List<Subscription>> eventHandlers)
        {
            if (!eventHandlers.TryGetValue(eventName, out var subscriptions) || subscriptions == null)
                return;

            for (var n = subscriptions.Count - 1; n >= 0; n--)
            {
                var current = subscriptions[n];

                if (current.Subscriber?.Target != handlerTarget || !Equals(current.Handler, methodInfo))
                    continue;

                subscriptions.RemoveAt(n);
                break;
            }
        }

        /// <summary>
        /// Invokes the handlers with a sender and the event data, as an EventHandler is called.
        /// </summary>
        internal static void HandleEvent(string eventName, object sender, object eventArgs, Dictionary<string, List<Subscription>> eventHandlers)
        {
            foreach (var (target, method) in GetLiveHandlers(eventName, eventHandlers))
            {
                Invoke(eventName, target, method, new[] { sender, eventArgs });
            }
        }

        /// <summary>
        /// Invokes the handlers with the event data only, as an Action is called.
        /// </summary>
        internal static void HandleEvent(string eventName, object actionEventArgs, Dictionary<string, List<Subscription>> eventHandlers)
        {
            foreach (var (target, method) in GetLiveHandlers(eventName, eventHandlers))
            {
                Invoke(eventName, target, method, new[] { actionEventArgs });
            }
        }

        /// <summary>
        /// Drops the subscriptions whose subscriber has been collected and returns a copy of the
        /// rest, so a handler that adds or removes handlers does not change the list being raised.
        /// </summary>
        private static List<(object Target, MethodInfo Method)> GetLiveHandlers(string eventName, Dictionary<string, List<Subscription>> eventHandlers)
        {
            var toRaise = new List<(object, MethodInfo)>();

            if (!eventHandlers.TryGetValue(eventName, out var subscriptions) || subscriptions == null)
                return toRaise;

            for (var i = subscriptions.Count - 1; i >= 0; i--)
            {
                var subscription = subscriptions[i];
                var isStatic = subscription.Subscriber == null;

                if (isStatic)
                {
                    toRaise.Add((null, subscription.Handler));
                    continue;
                }

                var subscriber = subscription.Subscriber.Target;
                if (subscriber == null)
                    subscriptions.RemoveAt(i);
                else
                    toRaise.Add((subscriber, subscription.Handler));
            }

            // Collected in reverse above; handlers run in the order they were added.
            toRaise.Reverse();
            return toRaise;
        }

        private static void Invoke(string eventName, object target, MethodInfo method, object[] parameters)
        {
            try
            {
                method.Invoke(target, parameters);
            }
            catch (TargetParameterCountException e)
            {
                throw new InvalidHandleEventException($"Parameter count mismatch for the handler of {eventName}: it takes {method.GetParameters().Length}, the event passes {parameters.Length}.", e);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                // The handler's own exception is passed on, as a plain event would.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
