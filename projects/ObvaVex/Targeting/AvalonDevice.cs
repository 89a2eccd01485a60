using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ObvaVex.Communication;

namespace ObvaVex.Targeting
{
    /// <summary>
    /// The connected controller's files and parameter values, read through its link.
    /// </summary>
    public class AvalonDevice
    {
        #region Attributes

        private readonly Func<ICommMaster> master;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes the device reached through a link.
        /// </summary>
        /// <param name="master">Gives the link to the connected controller, or null when none.</param>
        public AvalonDevice(Func<ICommMaster> master) => this.master = master;

        #endregion
        #region Methods

        /// <summary>
        /// Reads files of the controller as text, one after the other; a file the controller lacks is left out.
        /// </summary>
        /// <exception cref="OperationCanceledException">The token was canceled.</exception>
        public Task<ReadFileResult[]> ReadFilesAsync(IEnumerable<string> fileNames, CancellationToken? token = null)
        {
            return Task.Run(() =>
            {
                var link = master() ?? throw new InvalidOperationException(CommErr.GetErrDescr(Err.NotConnected));
                var results = new List<ReadFileResult>();
                foreach (var name in fileNames)
                {
                    token?.ThrowIfCancellationRequested();
                    if (string.IsNullOrEmpty(link.ReadFile(name, out var data)))
                        results.Add(new ReadFileResult { FileName = name, Data = Encoding.UTF8.GetString(data) });
                }
                return results.ToArray();
            });
        }

        /// <summary>
        /// Reads the raw value at an address of the controller's memory.
        /// </summary>
        /// <param name="communication">The link to read through; null for the connected controller's.</param>
        /// <param name="size">The bytes to read; 0 for the size of the parameter the controller defines there (4 when none).</param>
        /// <param name="value">Receives the bytes (little-endian), or null when the read fails.</param>
        /// <returns>True when read.</returns>
        public bool TryGetParameterValue(ICommMaster communication, uint address, int size, out object value)
        {
            value = null;
            var link = communication ?? master();
            if (link == null)
                return false;
            if (size <= 0)
                size = string.IsNullOrEmpty(link.GetParameterDefinitions(out var parameters))
                    ? parameters.FirstOrDefault(p => p.Address == address)?.Size ?? 4 : 4;
            if (!string.IsNullOrEmpty(link.ReadMemory(address, size, out var data)))
                return false;
            value = data;
            return true;
        }

        #endregion
    }
}
