namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// The result of programming a parameter into the device.
    /// </summary>
    public enum eOperationResult
    {
        Success,
        Failed,
    }
}
