using System;
using System.Linq;

namespace ObvaVex.Targeting.BusinessModels
{
    /// <summary>
    /// The identity of an application file, read from its application-info block: the project's id in
    /// its first 16 bytes.
    /// </summary>
    public class BinaryAppInfo
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public BinaryAppInfo(byte[] data)
        {
            ProjectId = new Guid(data.Take(16).ToArray());
        }

        /// <summary>
        /// Gets the id of the project the application was built from.
        /// </summary>
        public Guid ProjectId { get; }
    }
}
