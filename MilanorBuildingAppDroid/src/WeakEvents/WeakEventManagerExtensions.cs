using System;

namespace Milanor.Building.App.Droid.WeakEvents
{
    /// <summary>
    /// Extension methods for manually raising an event for a very specific <see cref="WeakEventManager"/>.
    /// </summary>
    public static class WeakEventManagerExtensions
    {
        /// <summary>
        /// Raises an event on the specified <paramref name="weakEventManager"/> with the specified
        /// <paramref name="eventArgs"/>.
        /// </summary>
        /// <param name="weakEventManager">The instance of <see cref="WeakEventManager"/> on which
        /// the event is to be raised.</param>
        /// <param name="sender">The sender of the raised event.</param>
        /// <param name="eventArgs">The event data.</param>
        /// <param name="eventName">The name of the event to raise.</param>
        public static void RaiseEvent(this DelegateWeakEventManager weakEventManager, object sender, object eventArgs,
                                      string eventName)
        {
            // Extension methods can be called on a null instance, so this check turns that case
            // into an ArgumentNullException naming the parameter instead of a
            // NullReferenceException from the call below.
            if (weakEventManager == null)
                throw new ArgumentNullException(nameof(weakEventManager));

            weakEventManager.HandleEvent(sender, eventArgs, eventName);
        }
    }
}
