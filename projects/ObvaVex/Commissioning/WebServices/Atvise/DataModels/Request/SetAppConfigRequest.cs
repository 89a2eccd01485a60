namespace ObvaVex.Commissioning.WebServices.Atvise.DataModels.Request
{
    /// <summary>
    /// The body of a "set app config" request: one setting of the app and its new value.
    /// </summary>
    public class SetAppConfigRequest
    {
        /// <summary>
        /// Gets or sets the name of the setting.
        /// </summary>
        public string key { get; set; }

        /// <summary>
        /// Gets or sets the new value.
        /// </summary>
        public string value { get; set; }
    }
}
