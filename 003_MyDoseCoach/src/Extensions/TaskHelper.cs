/*
 * Watches an unawaited task so that any exception it throws is observed and discarded rather than
 * left unobserved.
 */
using System.Threading.Tasks;

namespace MyDoseCoach.Extensions
{
    public static class TaskHelper
    {
        public static void Forget(this Task task)
        {
            // Tasks that finished without faulting, cancelled ones included, need no watcher.
            if (task.IsCompleted && !task.IsFaulted) return;
            WatchForException(task);
        }

        static async Task WatchForException(Task task)
        {
            try
            {
                // Any exception is caught and dropped here.
                await task.ConfigureAwait(false);
            }
            catch
            {
                // ignored
            }
        }
    }
}
