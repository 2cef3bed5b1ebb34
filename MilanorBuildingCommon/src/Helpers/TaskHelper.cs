/*
 * Runs an action on the current synchronization context, ignoring calls while the last started
 * action, held in a shared static field, is unfinished.
 */
using System;
using System.Threading.Tasks;

namespace Milanor.Building.Common.Helpers;

public static class TaskHelper
{
    private static Task? _task;
    
    public static void RunOneTaskAtOnce(Action action)
    {
        if (_task != null && !_task.IsCompleted) return;
        
        _task = new Task(action);
        _task.Start(TaskScheduler.FromCurrentSynchronizationContext());
    }
}
