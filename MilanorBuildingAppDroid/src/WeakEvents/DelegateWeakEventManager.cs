using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Milanor.Building.App.Droid.WeakEvents
{
    /// <summary>
    /// Provides a weak-event manager for events of any delegate type, such as <see cref="EventHandler"/>
    /// or <see cref="EventHandler{TEventArgs}"/>.
    /// </summary>
    public class DelegateWeakEventManager
    {
        /// <summary>
        /// Subscriptions are grouped by event name, as in <see cref="WeakEventManager{TEventArgs}"/>.
        /// </summary>
        private readonly Dictionary<string, List<Subscription>> eventHandlers = new Dictionary<string, List<Subscription>>();

        /// <summary>
        /// [CallerMemberName] fills eventName with the calling member's name, so an event accessor
        /// gets its own event name. Add and remove must end up with the same name to match.
        /// </summary>
        public void AddEventHandler(Delegate handler, [CallerMemberName] string eventName = "")
        {
            if (string.IsNullOrWhiteSpace(eventName)) throw new ArgumentNullException(nameof(eventName));
            if (handler == null) throw new ArgumentNullException(nameof(handler));

            // A multicast delegate is stored one method at a time, so each target is held weakly
            // on its own.
            foreach (var single in handler.GetInvocationList())
            {
                var methodInfo = single.GetMethodInfo() ?? throw new NullReferenceException("Could not locate MethodInfo");
                EventManagerService.AddEventHandler(eventName, single.Target, methodInfo, eventHandlers);
            }
        }

        public void RemoveEventHandler(Delegate handler, [CallerMemberName] string eventName = "")
        {
            if (string.IsNullOrWhiteSpace(eventName)) throw new ArgumentNullException(nameof(eventName));
            if (handler == null) throw new ArgumentNullException(nameof(handler));

            foreach (var single in handler.GetInvocationList())
            {
                var methodInfo = single.GetMethodInfo() ?? throw new NullReferenceException("Could not locate MethodInfo");
                EventManagerService.RemoveEventHandler(eventName, single.Target, methodInfo, eventHandlers);
            }
        }

        /// <summary>
        /// Alias of RaiseEvent with the same arguments.
        /// </summary>
        public void HandleEvent(object sender, object eventArgs, string eventName) => RaiseEvent(sender, eventArgs, eventName);

        public void RaiseEvent(object sender, object eventArgs, string eventName)
        {
            EventManagerService.HandleEvent(eventName, sender, eventArgs, eventHandlers);
        }
    }
}
