using System;
using System.Collections.Concurrent;
using System.Threading;

namespace MyDoseCoach.Utils
{
    /// <summary>
    /// Callers using the same operation name run one at a time. Waiters poll every 50 ms, and
    /// different names never block each other.
    /// </summary>
    public class OperationLocker : IDisposable
    {
        private static ConcurrentDictionary<string, bool> _lockList = new ConcurrentDictionary<string, bool>();
        private string _operationName;

        /// <param name="operationName">Optionally you can getthe current name of the method, but is better always to specify it to use this class properly</param>
        public OperationLocker([System.Runtime.CompilerServices.CallerMemberName] string operationName = null)
        {
            _operationName = operationName;

            WaitIfLocked();
        }

        public void Dispose()
        {
            _lockList.TryRemove(_operationName, out _);

            GC.SuppressFinalize(this);
        }
        private void WaitIfLocked()
        {
            // Adding the name is the check, so two callers can't both take it.
            while (!_lockList.TryAdd(_operationName, true))
            {
                Thread.Sleep(50);
            }
        }
    }
}
