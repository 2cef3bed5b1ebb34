/*
 * Configures the dependency container at startup and forwards any unhandled exception to the main
 * view model's handler before throwing it again.
 */
using System;

using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.OS;
using Android.Runtime;

using Milanor.Building.App.ViewModel;

namespace Milanor.Building.App.Droid
{
    [Application(Label = "Property Inspector", Icon = "@mipmap/ic_launcher_property", RoundIcon = "@mipmap/ic_launcher_round_property", AllowBackup = false)]
    public class App : Application
    {
        public App(IntPtr handle, JniHandleOwnership ownerShip) : base(handle, ownerShip)
        { }

        public override void OnCreate()
        {
            // Setting up the container first lets HandleExceptions resolve MainViewModel from it.
            IocConfig.Initialize(new DroidIocModule());
            StrictMode.SetVmPolicy(new StrictMode.VmPolicy.Builder().Build());
            System.AppDomain.CurrentDomain.UnhandledException += (sender, e) => HandleExceptions(sender, e);
            base.OnCreate();
        }

        static void HandleExceptions(object sender, UnhandledExceptionEventArgs e)
        {
            var ex = e.ExceptionObject as Exception;

            // Reporting failures are swallowed, so the original exception is the one rethrown.
            try
            {
                IocConfig.Resolve<MainViewModel>().HandleException(ex, $"Android Application crash");
            }
            catch (Exception)
            { }

            // If ExceptionObject is not an Exception, ex is null and a plain Exception is thrown
            // instead.
            throw ex ?? new Exception();
        }
    }
}
