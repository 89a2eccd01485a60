namespace ObvaVex.Targeting.Messages
{
    /// <summary>
    /// What a target is doing, as its messages tell.
    /// </summary>
    public enum TargetOperation
    {
        BeforeTargetUpdate,
        AfterTargetUpdate,
        Connection,
        BeforeDisconnection,
        AfterDisconnection,
        BeforeFullDownload,
        AfterFullDownload,
    }
}
