namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// How a group of data logs is shown.
    /// </summary>
    public enum VisualizationType
    {
        /// <summary>
        /// As a chart of series over time.
        /// </summary>
        Chart,

        /// <summary>
        /// As a list of logs by timestamp.
        /// </summary>
        List,
    }
}
