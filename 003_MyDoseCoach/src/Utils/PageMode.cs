namespace MyDoseCoach.Utils
{
    /// <summary>
    /// Named by MDCAppStatus's using; no page mode is read anywhere yet.
    /// </summary>
    public enum PageMode
    {
    }
}
