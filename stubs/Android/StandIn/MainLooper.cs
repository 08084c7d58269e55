// Stand-in only (no such class in Mono.Android): the stand-in phone's main thread, Android's main
// Looper. One thread runs every posted piece of work in order under its own SynchronizationContext,
// so the app's awaits come back to it as they would to Android's UI thread.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Android.StandIn
{
    internal sealed class MainLooper : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread thread;

        internal MainLooper()
        {
            thread = new Thread(Loop) { Name = "main", IsBackground = true };
            thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state)
        {
            if (!queue.IsAddingCompleted)
                queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
                return;
            }
            Exception failure = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try
                    {
                        d(state);
                    }
                    catch (Exception e)
                    {
                        failure = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                }, null);
                done.Wait();
            }
            if (failure != null)
                throw new AggregateException(failure);
        }

        public override SynchronizationContext CreateCopy() => this;

        public void Post(Action action) => Post(_ => action(), null);

        public void Send(Action action) => Send(_ => action(), null);

        internal void Quit() => queue.CompleteAdding();

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                try
                {
                    callback(state);
                }
                catch (Exception e)
                {
                    // An Android app would crash here; the stand-in reports it and goes on, so a
                    // test sees what failed.
                    Phone.Report("unhandled exception on the main thread: " + e);
                }
            }
        }
    }
}
