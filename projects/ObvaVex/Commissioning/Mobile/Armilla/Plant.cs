namespace ObvaVex.Commissioning.Mobile.Armilla
{
    /// <summary>
    /// A plant of the tenant: a site with devices that reach the cloud.
    /// </summary>
    public class Plant
    {
        /// <summary>Gets or sets the plant's id.</summary>
        public string ID { get; set; }
    }
}
