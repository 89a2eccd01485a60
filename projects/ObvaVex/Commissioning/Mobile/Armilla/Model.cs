namespace ObvaVex.Commissioning.Mobile.Armilla
{
    /// <summary>
    /// A model of a device: the product and project version it runs.
    /// </summary>
    public class Model
    {
        /// <summary>Gets or sets the model's id, "{productId}:{version}".</summary>
        public string ID { get; set; }

        /// <summary>Gets or sets whether this is the device's main model.</summary>
        public bool IsMain { get; set; }
    }
}
