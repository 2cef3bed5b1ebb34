/*
 * Base activity that gets its view model of type T from the IoC container when it is constructed.
 * Both the managed constructor and the JNI-handle constructor resolve it.
 */
using System;
using Android.Runtime;
using Milanor.Building.App.ViewModel;

namespace Milanor.Building.App.Droid.Components.Base
{
    public abstract class ActivityBase<T> : Android.App.Activity where T : class
    {
        protected T ViewModel { get; set; }

        /// <summary>
        /// Xamarin uses this constructor when it wraps an existing Java instance. It resolves the
        /// view model too, so ViewModel is never left unset.
        /// </summary>
        protected ActivityBase(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) => Initialize();
        protected ActivityBase() => Initialize();

        private void Initialize()
        {
            ViewModel = IocConfig.Resolve<T>();
        }
    }
}
