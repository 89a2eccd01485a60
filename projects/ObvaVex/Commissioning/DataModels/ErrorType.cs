namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// How serious an error shown to the user is.
    /// </summary>
    public enum ErrorType
    {
        Warning,
        Error,
    }
}
