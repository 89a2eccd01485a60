namespace ObvaVex.Commissioning.Mobile.Services.Contracts
{
    /// <summary>
    /// The app's resources by key, such as the colours of its theme.
    /// </summary>
    public interface IResourcesDictionaryService
    {
        /// <summary>
        /// Gets a resource as text; null when there is none with that key.
        /// </summary>
        string Get(string key);
    }
}
