/*
 * Debounces typing. Each TextChanged call restarts a one-shot timer, so Idled fires once, on a
 * thread-pool thread, only after WaitingMilliSeconds pass with no further call.
 */
using System;
using System.Threading;

namespace MyDoseCoach.Utils
{
    public class TypeAssistant
    {
        Timer waitingTimer;

        public int WaitingMilliSeconds { get; set; }

        public event EventHandler Idled = delegate { };

        public TypeAssistant(int waitingMilliSeconds = 600)
        {
            WaitingMilliSeconds = waitingMilliSeconds;

            waitingTimer = new Timer(p =>
            {
                Idled(this, EventArgs.Empty);
            });
        }

        public void TextChanged()
        {
            waitingTimer.Change(WaitingMilliSeconds, Timeout.Infinite);
        }
    }
}
