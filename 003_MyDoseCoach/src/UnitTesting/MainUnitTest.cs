/*
 * Entry point for the in-app tests: constructing it starts a background run that sets
 * App.RUNNING_TESTS and executes the TitrationDataTests suite. ClearDb is the shared reset that
 * BaseTest calls.
 */
using System.IO;
using System.Threading.Tasks;
using MyDoseCoach.Utils;

namespace MyDoseCoach.UnitTesting
{
    public class MainUnitTest
    {
        public MainUnitTest()
        {
            Task.Run(() => Run());
        }

        public static async Task ClearDb()
        {
            // The connection is closed before the file is deleted, and Initialize then creates the
            // database again at the same path.
            await App.MDCDatabase?.CloseConnection();
            string dbPath = App.MDCDatabase?.DatabaseFileFullPath;
            if (File.Exists(dbPath))
            {
                File.Delete(dbPath);
            }
            await App.MDCDatabase.Initialize();
        }

        private static async Task Run()
        {
            App.RUNNING_TESTS = true;
            TitrationDataTests titrationDataTests = new TitrationDataTests();
            await titrationDataTests.Execute();
        }
    }
}
