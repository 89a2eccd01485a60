namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// A parameter of a filter file, with whether it is still displayed and whether it will be removed.
    /// </summary>
    public class FilterRow
    {
        /// <summary>
        /// Gets or sets the parameter's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets "yes" when the parameter is in the saved displayed list, else "no".
        /// </summary>
        public string Exists { get; set; }

        /// <summary>
        /// Gets or sets whether the parameter will be removed.
        /// </summary>
        public bool WillRemove { get; set; }
    }
}
