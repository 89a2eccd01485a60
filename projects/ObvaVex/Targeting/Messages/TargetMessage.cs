using ObvaVex.Targeting.BusinessModels;

namespace ObvaVex.Targeting.Messages
{
    /// <summary>
    /// Tells what a target is doing; a receiver may cancel the operation.
    /// </summary>
    public class TargetMessage
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public TargetMessage(TargetOperation operation, Target target)
        {
            Operation = operation;
            Target = target;
        }

        /// <summary>
        /// Gets the operation.
        /// </summary>
        public TargetOperation Operation { get; }

        /// <summary>
        /// Gets the target.
        /// </summary>
        public Target Target { get; }

        /// <summary>
        /// Gets or sets whether a receiver cancels the operation.
        /// </summary>
        public bool CancelOperation { get; set; }
    }
}
