using System;
using System.Collections.Generic;

namespace ObvaVex.Targeting.BusinessModels
{
    /// <summary>
    /// Memory sizes, in bytes: what an application needs, or what a device has.
    /// </summary>
    public class ApplicationSizesInfo
    {
        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        public ApplicationSizesInfo(uint rom, uint input, uint output, uint memory, uint retain)
        {
            Rom = rom;
            Input = input;
            Output = output;
            Memory = memory;
            Retain = retain;
        }

        /// <summary>
        /// Gets what a device model has; a model the program does not know has no limits.
        /// </summary>
        public ApplicationSizesInfo(TargetInfo targetInfo)
            : this(targetInfo?.Sizes?.Rom ?? uint.MaxValue, targetInfo?.Sizes?.Input ?? uint.MaxValue, targetInfo?.Sizes?.Output ?? uint.MaxValue,
                  targetInfo?.Sizes?.Memory ?? uint.MaxValue, targetInfo?.Sizes?.Retain ?? uint.MaxValue)
        {
        }

        /// <summary>
        /// Reads what an application needs from its sizes block: five little-endian 32-bit numbers, ROM,
        /// input, output, memory and retain.
        /// </summary>
        public ApplicationSizesInfo(byte[] data)
            : this(BitConverter.ToUInt32(data, 0), BitConverter.ToUInt32(data, 4), BitConverter.ToUInt32(data, 8), BitConverter.ToUInt32(data, 12), BitConverter.ToUInt32(data, 16))
        {
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets the size of the application's file.
        /// </summary>
        public uint Rom { get; }

        /// <summary>
        /// Gets the size of the input segment.
        /// </summary>
        public uint Input { get; }

        /// <summary>
        /// Gets the size of the output segment.
        /// </summary>
        public uint Output { get; }

        /// <summary>
        /// Gets the size of the memory segment.
        /// </summary>
        public uint Memory { get; }

        /// <summary>
        /// Gets the size of the retain segment.
        /// </summary>
        public uint Retain { get; }

        #endregion
        #region Methods

        /// <summary>
        /// Determines whether any size is greater than the other's.
        /// </summary>
        /// <param name="info">The sizes that are greater, one a line.</param>
        public bool GreaterThan(ApplicationSizesInfo other, out string info)
        {
            var lines = new List<string>();
            Compare(nameof(Rom), Rom, other.Rom, lines);
            Compare(nameof(Input), Input, other.Input, lines);
            Compare(nameof(Output), Output, other.Output, lines);
            Compare(nameof(Memory), Memory, other.Memory, lines);
            Compare(nameof(Retain), Retain, other.Retain, lines);
            info = string.Join(Environment.NewLine, lines);
            return lines.Count > 0;
        }

        private static void Compare(string name, uint size, uint limit, List<string> lines)
        {
            if (size > limit)
                lines.Add($"{name}: {size} > {limit}");
        }

        #endregion
    }
}
