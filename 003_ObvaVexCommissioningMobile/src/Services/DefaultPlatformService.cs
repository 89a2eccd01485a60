using System;
using ObvaVex.Components.Services;

namespace ObvaVex.Commissioning.Mobile.Services
{
    /// <summary>
    /// The platform's facts as .NET reports them.
    /// </summary>
    public class DefaultPlatformService : IPlatformService
    {
        /// <inheritdoc />
        public string ApplicationDataDirectory => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
    }
}
