namespace ObvaVex.Commissioning.BusinessModels
{
    /// <summary>
    /// Where the workspace's parameters are shown, which decides the parameters processed.
    /// </summary>
    public enum WorkspaceContext
    {
        ShowOnShortcuts,
    }
}
