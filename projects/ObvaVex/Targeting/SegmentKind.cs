namespace ObvaVex.Targeting
{
    /// <summary>
    /// The memory segments of a device.
    /// </summary>
    public enum SegmentKind
    {
        Input,
        Output,
        Memory,
        Retain,
        Global,
        Constant,
    }
}
