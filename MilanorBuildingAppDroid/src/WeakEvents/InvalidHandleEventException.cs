using System;
using System.Reflection;

namespace Milanor.Building.App.Droid.WeakEvents
{
    /// <summary>
    /// Exception that is thrown when an attempt is made by an <see cref="WeakEventManager{TEventArgs}"/>
    /// to invoke an event handler on a target instance using invalid arguments.
    /// </summary>
    public class InvalidHandleEventException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidHandleEventException"/> class.
        /// </summary>
        /// <param name="message">A message describing the error.</param>
        /// <param name="targetParameterCountException">The exception thrown by <see cref="MethodBase.Invoke(object,object[])"/>.</param>
        public InvalidHandleEventException(string message, TargetParameterCountException targetParameterCountException)
            : base(message, targetParameterCountException)
        { }
    }
}
