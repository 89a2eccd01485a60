namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// The parameter file being edited and the row selected in it.
    /// </summary>
    public class WorkspaceEditor
    {
        /// <summary>
        /// Gets or sets the file's name.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the selected row.
        /// </summary>
        public object SelectedItem { get; set; }
    }
}
