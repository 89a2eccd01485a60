namespace ObvaVex.Commissioning.BusinessModels
{
    /// <summary>
    /// Whether an alarm is on.
    /// </summary>
    public enum AlarmStatus
    {
        Deactive = 0,
        Active,
    }
}
