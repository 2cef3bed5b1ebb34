/*
 * Debounces an action. Each call cancels the pending delay in the caller's token source and swaps
 * in a new source. The action then runs on the calling synchronization context only if its delay
 * completes without cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Milanor.Building.Common.Helpers;

public static class DelayHelper
{
    public static void InvokeAfterDelay(
        ref CancellationTokenSource cts,
        Action action, 
        double milliseconds = 1000)
    {
        Interlocked.Exchange(ref cts, new CancellationTokenSource()).Cancel();
        Task.Delay(TimeSpan.FromMilliseconds(milliseconds), cts.Token)
            .ContinueWith(_ => action(),
                CancellationToken.None,
                TaskContinuationOptions.OnlyOnRanToCompletion,
                TaskScheduler.FromCurrentSynchronizationContext());
    }
}
