namespace ObvaVex.Components.Services
{
    /// <summary>
    /// Facts of the platform the program runs on.
    /// </summary>
    public interface IPlatformService
    {
        /// <summary>
        /// Gets the folder of the program's own data.
        /// </summary>
        string ApplicationDataDirectory { get; }
    }
}
