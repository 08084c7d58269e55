using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;

namespace MyDoseCoach.Utils
{
    /// <summary>
    /// Callers using the same operation name run one at a time. Waiters poll every 50 ms, and
    /// different names never block each other.
    /// </summary>
    public class OperationLocker : IDisposable
    {
        private static ConcurrentBag<string> _lockList = new ConcurrentBag<string>();
        private string _operationName;

        /// <param name="operationName">Optionally you can getthe current name of the method, but is better always to specify it to use this class properly</param>
        public OperationLocker([System.Runtime.CompilerServices.CallerMemberName] string operationName = null)
        {
            _operationName = operationName;

            WaitIfLocked();
            _lockList.Add(operationName);
        }

        public void Dispose()
        {
            if (_lockList.Contains(_operationName))
            {
                _lockList.TryTake(out _operationName);
            }

            GC.SuppressFinalize(this);
        }
        private void WaitIfLocked()
        {
            while (_lockList.ToArray().Where(rows => rows.ToString() == _operationName).ToArray().Count() > 0)
            {
                Thread.Sleep(50);
            }
        }
    }
}
