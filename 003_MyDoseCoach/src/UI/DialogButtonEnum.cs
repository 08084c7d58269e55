/*
 * Button kinds a dialog can offer.
 */
namespace MyDoseCoach.UI
{
    public enum DialogButtonEnum
    {
        Ok,
        Cancel,
        Yes,
        No,
        Abort,
        Retry,
        Ignore,
        Close
    }
}
