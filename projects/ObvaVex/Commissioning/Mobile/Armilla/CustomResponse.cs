namespace ObvaVex.Commissioning.Mobile.Armilla
{
    /// <summary>
    /// The remote plants API's answer: a list of resources, as "{ "resources": [ ... ] }".
    /// </summary>
    public class CustomResponse<T>
    {
        /// <summary>Gets or sets the resources.</summary>
        public T[] Resources { get; set; }
    }
}
