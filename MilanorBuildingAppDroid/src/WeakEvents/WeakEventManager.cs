/*
 * Keeps event subscriptions grouped by event name and leaves the storing, removing and invoking to
 * EventManagerService, handing it this instance's dictionary on every call. Each add or remove
 * takes the method and target out of the given delegate and passes them on together with the event
 * name. The event name defaults to the calling member's name through CallerMemberName. HandleEvent
 * and RaiseEvent are equivalent entry points, each with and without a sender.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Milanor.Building.App.Droid.WeakEvents
{
    /// <summary>
    /// Provides a weak-event manager.
    /// </summary>
    /// <typeparam name="TEventArgs">
    /// The type of the <see cref="EventArgs"/> that are associated with the event that is being managed and
    /// supplied to the event handler during event notification. If the event being managed supplies a custom
    /// event data type, use that type here. It that event does not use a custom event data type, this must be
    /// the <see cref="EventArgs"/> type itself.
    /// </typeparam>
    public class WeakEventManager<TEventArgs>
    {
        /// <summary>
        /// The only state of the manager: one list of subscriptions per event name, shared by all
        /// add, remove and raise calls on this instance.
        /// </summary>
        private readonly Dictionary<string, List<Subscription>> eventHandlers = new Dictionary<string, List<Subscription>>();

        /// <summary>
        /// Called from an event's add accessor for an event named "Changed", eventName becomes
        /// "Changed"; an empty or whitespace name is rejected before the handler is checked.
        /// </summary>
        public void AddEventHandler(EventHandler<TEventArgs> handler, [CallerMemberName] string eventName = "")
        {
            if (string.IsNullOrWhiteSpace(eventName)) throw new ArgumentNullException(nameof(eventName));
            if (handler == null) throw new ArgumentNullException(nameof(handler));

            var methodInfo = handler.GetMethodInfo() ?? throw new NullReferenceException("Could not locate MethodInfo");
            // Target is the instance the delegate is bound to and is null for a static method; it
            // is passed on as is.
            var target = handler.Target;
            EventManagerService.AddEventHandler(eventName, target, methodInfo, eventHandlers);
        }
        /// <summary>
        /// Plain actions without a sender go through the same service call as EventHandler
        /// delegates.
        /// </summary>
        public void AddEventHandler(Action<TEventArgs> action, [CallerMemberName] string eventName = "")
        {
            if (string.IsNullOrWhiteSpace(eventName)) throw new ArgumentNullException(nameof(eventName));
            if (action == null) throw new ArgumentNullException(nameof(action));

            var methodInfo = action.GetMethodInfo() ?? throw new NullReferenceException("Could not locate MethodInfo");
            var target = action.Target;
            EventManagerService.AddEventHandler(eventName, target, methodInfo, eventHandlers);
        }

        public void RemoveEventHandler(EventHandler<TEventArgs> handler, [CallerMemberName] string eventName = "")
        {
            if (string.IsNullOrWhiteSpace(eventName)) throw new ArgumentNullException(nameof(eventName));
            if (handler == null) throw new ArgumentNullException(nameof(handler));

            var methodInfo = handler.GetMethodInfo() ?? throw new NullReferenceException("Could not locate MethodInfo");
            var target = handler.Target;
            MemberInfo member = methodInfo;
            // The same event name, target and method that AddEventHandler hands the service are
            // passed here, so a delegate built from the same method and instance supplies matching
            // values.
            EventManagerService.RemoveEventHandler(eventName, target, member, eventHandlers);
        }
        public void RemoveEventHandler(Action<TEventArgs> action, [CallerMemberName] string eventName = "")
        {
            if (string.IsNullOrWhiteSpace(eventName)) throw new ArgumentNullException(nameof(eventName));
            if (action == null) throw new ArgumentNullException(nameof(action));

            var methodInfo = action.GetMethodInfo() ?? throw new NullReferenceException("Could not locate MethodInfo");
            var target = action.Target;
            MemberInfo member = methodInfo;
            EventManagerService.RemoveEventHandler(eventName, target, member, eventHandlers);
        }

        /// <summary>
        /// The HandleEvent overloads have no CallerMemberName, so the event name must always be
        /// passed explicitly.
        /// </summary>
        public void HandleEvent(object sender, TEventArgs eventArgs, string eventName) => RaiseEvent(sender, eventArgs, eventName);

        public void HandleEvent(TEventArgs eventArgs, string eventName) => RaiseEvent(eventArgs, eventName);

        public void RaiseEvent(object sender, TEventArgs eventArgs, string eventName)
        {
            // The arguments are passed to the service as object, so the typed TEventArgs is not
            // carried further.
            object e = eventArgs;
            EventManagerService.HandleEvent(eventName, sender, e, eventHandlers);
        }

        public void RaiseEvent(TEventArgs eventArgs, string eventName)
        {
            object e = eventArgs;
            // Without a sender, a different service overload is called, one that takes no sender
            // argument.
            EventManagerService.HandleEvent(eventName, e, eventHandlers);
        }
    }
}
