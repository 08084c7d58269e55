/*
 * Outcome of a single test. The identifier-only constructor records a pass, while the message
 * constructor defaults to a failure and leaves Identifier null.
 */
namespace MyDoseCoach.UnitTesting
{
    public class TestResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public string Identifier { get; set; }

        public TestResult(string testIdentifier)
        {
            Identifier = testIdentifier;
            Success = true;
        }

        public TestResult(string message, bool success = false)
        {
            Message = message;
            Success = success;
        }
    }
}
