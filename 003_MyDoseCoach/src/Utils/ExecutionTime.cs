/*
 * Times a block of code. The constructor starts a stopwatch, Step records named checkpoints, and
 * Dispose adds a completion line and writes the whole report to the debug output, so results
 * appear only when the using block ends.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using Xamarin.Forms;

namespace MyDoseCoach.Utils
{
    /// <summary>
    /// Read the ExecutionTime from debug at the moment the class is disposed (will print when the statement below closes only)
    /// 
    ///  using (ExecutionTime ex = new ExecutionTime())
    ///  {
    /// 
    ///  }
    /// </summary>
    public sealed class ExecutionTime : IDisposable
    {
        /// <summary>
        /// Shows only the seconds component with six fraction digits, so 1 min 2.5 s prints as
        /// 2.500000.
        /// </summary>
        private const string fmt = @"s\.ffffff";

        private readonly string fnName;
        private readonly Stopwatch stopWatch;
        private readonly StringBuilder strBuilder;

        private TimeSpan lastStepTime = TimeSpan.Zero;

        public ExecutionTime([CallerMemberName] string callerName = null)
        {
            this.fnName = callerName ?? "* NO NAME *";

            strBuilder = new StringBuilder($"\nEXECUTION TIME MEASUREMENT\n");

            this.stopWatch = new Stopwatch();

            // The start line is written with zero times before the stopwatch runs, so the time
            // spent building it is not counted.
            AppendTimes(this.lastStepTime, this.lastStepTime, $"{this.fnName} STARTED");

            this.stopWatch.Start();
        }

        public void Step(string stepName)
        {
            TimeSpan elapsed = this.stopWatch.Elapsed;
            // Each step prints the total elapsed time and the gap since the previous step; for
            // example, steps at 0.2 s and 0.5 s show +0.300000 for the second.
            TimeSpan stepTime = (elapsed - this.lastStepTime);
            this.lastStepTime = elapsed;

            AppendTimes(elapsed, stepTime, stepName);
        }

        private void AppendTimes(TimeSpan elapsed, TimeSpan stepTime, string stepName)
        {
            strBuilder.Append(elapsed.ToString(fmt).PadLeft(10) + " ");

            string step = '+' + stepTime.ToString(fmt);
            strBuilder.AppendLine(step.PadLeft(11) + "  -> " + stepName);
        }

        public void Dispose()
        {
            Step(this.fnName + " COMPLETED");

            stopWatch.Stop();

            Debug.WriteLine(strBuilder.ToString());
        }
    }
}
