using System;
using System.Reflection;

namespace Milanor.Building.App.Droid.WeakEvents
{
    /// <summary>
    /// Provides a simple structure that combines a weakly held reference to an event handler target instance
    /// with a <see cref="MethodInfo"/> instance that represents the event handler method to execute.
    /// </summary>
    internal struct Subscription
    {
        /// <summary>
        /// Only the handler method is required. Subscriber is not checked and may be null.
        /// </summary>
        public Subscription(WeakReference subscriber, MethodInfo handler)
        {
            Subscriber = subscriber;
            Handler = handler ?? throw new ArgumentNullException(nameof(handler));
        }

        /// <summary>
        /// A WeakReference does not keep the subscriber alive. Its target can be gone by the time
        /// an event is raised.
        /// </summary>
        public WeakReference Subscriber { get; }

        public MethodInfo Handler { get; }
    }
}
