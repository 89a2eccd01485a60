using ObvaVex.Utils;

namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// Where the user's own files are kept, in the app data folder.
    /// </summary>
    public class PersonalPaths
    {
        /// <summary>Gets the folder of the exported reports.</summary>
        public string ReportsFolder => PathUtils.Combine(CommissioningConstants.ApplicationDataDir, "Reports");

        /// <summary>Gets the file of the parameter lists the user chose to show.</summary>
        public string MyParameters => PathUtils.Combine(CommissioningConstants.ApplicationDataDir, "MyParameters.json");
    }
}
