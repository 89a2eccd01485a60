// Stand-in for the phone's facts in a diagnostic report: an Android phone, this machine as its model and OS.
using System;
using System.Collections.Generic;
using ObvaVex.Commissioning.Mobile.Services.Contracts;
using ObvaVex.Components.Services;

namespace ObvaVex.Commissioning.Mobile.Droid.Services
{
    /// <summary>
    /// Tells the phone's and the app's facts.
    /// </summary>
    public class InfoService : IInfoService
    {
        /// <inheritdoc />
        public List<string> GetInfo() => new List<string>
        {
            "Platform: Android",
            "Model: " + Environment.MachineName,
            "OS version: " + Environment.OSVersion.VersionString,
            "App version: " + IoC.Instance.Resolve<IPlatformService>().AssemblyVersion,
        };
    }
}
