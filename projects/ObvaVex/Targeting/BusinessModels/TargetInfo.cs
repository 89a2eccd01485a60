namespace ObvaVex.Targeting.BusinessModels
{
    /// <summary>
    /// What the program knows of one device model: its names, board sizes and memory sizes.
    /// </summary>
    public class TargetInfo
    {
        /// <summary>
        /// Gets or sets the family, model and board sizes.
        /// </summary>
        public TargetIdentity Identity { get; set; }

        /// <summary>
        /// Gets or sets the memory sizes, in bytes.
        /// </summary>
        public ApplicationSizesInfo Sizes { get; set; }
    }

    /// <summary>
    /// The family, model and board sizes of a device model.
    /// </summary>
    public class TargetIdentity
    {
        /// <summary>
        /// Gets or sets the family.
        /// </summary>
        public TargetItem Family { get; set; }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        public TargetItem Model { get; set; }

        /// <summary>
        /// Gets or sets the board sizes the model comes in.
        /// </summary>
        public TargetItem[] BoardSizes { get; set; }
    }

    /// <summary>
    /// A numbered, named item of a device's identity.
    /// </summary>
    public class TargetItem
    {
        /// <summary>
        /// Gets or sets the number the device reports.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the name shown.
        /// </summary>
        public string Name { get; set; }
    }
}
