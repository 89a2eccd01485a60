namespace ObvaVex.Components.Services
{
    /// <summary>
    /// The app's settings: values kept under a key from one run of the program to the next.
    /// </summary>
    public interface IRegistryService
    {
        /// <summary>
        /// Reads the value kept under a key.
        /// </summary>
        /// <param name="defaultVal">The value given when the key is not kept or its value is not a T.</param>
        /// <returns>True when the key is kept and its value is a T.</returns>
        bool TryGetValue<T>(string key, out T value, T defaultVal = default);

        /// <summary>
        /// Reads a number kept under a key.
        /// </summary>
        /// <param name="defaultVal">The value given when the key is not kept or its value is not a number.</param>
        /// <returns>True when the key is kept and its value is a number.</returns>
        bool TryGetValue(string key, out ulong value, ulong defaultVal);

        /// <summary>
        /// Keeps a value under a key, in place of the one kept before.
        /// </summary>
        /// <returns>True when the value was kept.</returns>
        bool TrySetValue<T>(string key, T value);
    }
}
