namespace ObvaVex.Components.Services
{
    /// <summary>
    /// The kind of text a dialog asks for.
    /// </summary>
    public enum DialogInputType
    {
        Text,
        /// <summary>
        /// A text shown hidden.
        /// </summary>
        Password,
    }
}
