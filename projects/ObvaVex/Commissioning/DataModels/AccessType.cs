namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// The access a parameter gives.
    /// </summary>
    public enum AccessType
    {
        ReadOnly,
        ReadWrite,
    }
}
