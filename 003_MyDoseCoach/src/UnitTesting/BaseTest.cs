/*
 * Runs one test suite and reports its results. Execute clears earlier results, starts an
 * ExecutionTime named after the concrete test class, and awaits the subclass's DoExecute, which
 * passes each test to Run. Finish then disposes the timer, resets the database and shows the
 * results. Success is true when no recorded result failed, so a run with no results also counts as
 * a success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MyDoseCoach.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyDoseCoach.UnitTesting
{
    public abstract class BaseTest
    {
        internal ExecutionTime ExecutionTime;
        public List<TestResult> Results = new List<TestResult>();

        public bool Success => Results.Where(x => !x.Success).Count() == 0;

        internal virtual Task DoExecute()
        {
            return null;
        }

        public async Task<bool> Execute()
        {
            Results.Clear();
            Console.WriteLine("************* Start test " + GetType().Name +" ***********************");
            ExecutionTime = new ExecutionTime(GetType().Name);
            await DoExecute();

            await Finish();

            return Success;
        }

        internal async Task Run(Task<TestResult> test)
        {
            var executionTest = await test;

            Results.Add(executionTest);
            // The database is reset after every test, so each test starts from a freshly
            // initialized store and not from the previous test's data.
            await MainUnitTest.ClearDb();

            Console.WriteLine($"- {Results.Count()}: Test {executionTest.Identifier} successed: {executionTest.Success} ({(!String.IsNullOrEmpty(executionTest.Message) ? executionTest.Message : "")})");
        }

        private async Task Finish()
        {
            Console.WriteLine("************ Test Ended *************");
            ExecutionTime.Dispose();
            await MainUnitTest.ClearDb();
            await CreateTestResults();
        }  
     
        private async Task CreateTestResults()
        {
            List<string> results = new List<string>();
            foreach (var item in Results)
            {
                // @nl is a placeholder that is swapped for the platform newline below. Each entry
                // becomes a blank line, then the identifier, the message and an indented success
                // flag.
                string result = $"@nl{item.Identifier}@nl{item.Message}@nl          Succeded: {item.Success}@nl";
                result = result.Replace("@nl", Environment.NewLine);
                results.Add(result);
            }
            // The page push is sent to the main thread because navigation touches the UI, and
            // MainUnitTest starts the whole run through Task.Run.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Application.Current.MainPage.Navigation.PushModalAsync(new TestResultsPage(results));
            });
        }
    }
}
