using System.Collections.Generic;

namespace ObvaVex.Commissioning.Mobile.Services.Contracts
{
    /// <summary>
    /// Facts of the phone and the app for a diagnostic report.
    /// </summary>
    public interface IInfoService
    {
        /// <summary>
        /// Gets the facts, one line each.
        /// </summary>
        List<string> GetInfo();
    }
}
