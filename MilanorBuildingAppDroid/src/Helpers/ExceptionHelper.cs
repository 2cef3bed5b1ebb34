/*
 * Logs an exception, then reports it: a reserved-ID shortage shows an alert, and anything else
 * shows a localized toast and passes a wrapped exception to the view model.
 */
using System;
using Android.Content;
using Android.Widget;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using Exception = System.Exception;

namespace Milanor.Building.App.Droid.Helpers
{
    public static class ExceptionHelper
    {
        public static void HandleException(this Exception e, BaseViewModel? vm, Context? context)
        {
            Console.WriteLine(e);
            System.Diagnostics.Debug.WriteLine(e);

            // This branch never notifies the view model and shows nothing when context is null.
            if (IsReservedIdException(e))
            {
                if (context != null)
                {
                    ReservedIdAlert.Show(context);
                }
            }
            else
            {
                // Only a MilanorBuildingException of type NoConnection gets the connection
                // message.
                var message = e is MilanorBuildingException cbe && cbe.Type == Milanor.Common.Enums.ErrorType.NoConnection
                    ? Localization.NoConnectionMessage : Localization.UnknownErrorOccurredMessage;
                context = Android.App.Application.Context;
                if (context != null)
                {
                    Toast.MakeText(Android.App.Application.Context, message, ToastLength.Short).Show();
                }

                // The original exception is kept as the inner exception.
                vm?.HandleException(new Exception(message, e));
            }
        }

        /// <summary>
        /// Tests only the innermost exception in the InnerException chain; outer ones are ignored.
        /// </summary>
        private static bool IsReservedIdException(Exception e)
        {
            if (e.InnerException != null)
                return IsReservedIdException(e.InnerException);

            return e is NoReservedIdsAvailableException;
        }
    }
}
