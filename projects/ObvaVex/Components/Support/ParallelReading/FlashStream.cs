using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ObvaVex.Targeting;

namespace ObvaVex.Components.Support.ParallelReading
{
    /// <summary>
    /// A table stored in a file of the device's flash, one JSON record a line; the records are decoded in batches,
    /// several batches at a time.
    /// </summary>
    public class FlashStream : IStream
    {
        #region Attributes

        private readonly AvalonDevice device;
        private readonly string fileName;
        private readonly int recordsPerRead;
        private readonly int parallelReads;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes the table of a file.
        /// </summary>
        /// <param name="sections">The compiler sections of the application that declares the table.</param>
        /// <param name="recordsPerRead">The records of one batch.</param>
        /// <param name="parallelReads">The most batches decoded at a time.</param>
        public FlashStream(object sections, AvalonDevice device, string fileName, int recordsPerRead, int parallelReads)
        {
            Sections = sections;
            this.device = device;
            this.fileName = fileName;
            this.recordsPerRead = Math.Max(1, recordsPerRead);
            this.parallelReads = Math.Max(1, parallelReads);
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets the compiler sections of the application that declares the table.
        /// </summary>
        public object Sections { get; }

        #endregion
        #region Methods

        /// <inheritdoc />
        /// <exception cref="FileNotFoundException">The device has no such file.</exception>
        public async Task<T[]> Stream<T>(Func<T, bool> filter, CancellationToken token)
        {
            var file = (await device.ReadFilesAsync(new[] { fileName }, token)).FirstOrDefault()
                ?? throw new FileNotFoundException(fileName);
            var lines = file.Data.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
            var batches = Enumerable.Range(0, (lines.Length + recordsPerRead - 1) / recordsPerRead).ToArray();
            var decoded = new List<T>[batches.Length];
            await Task.Run(() => Parallel.ForEach(batches, new ParallelOptions { MaxDegreeOfParallelism = parallelReads, CancellationToken = token },
                b => decoded[b] = lines.Skip(b * recordsPerRead).Take(recordsPerRead).Select(JsonConvert.DeserializeObject<T>).Where(filter).ToList()), token);
            return decoded.SelectMany(d => d).ToArray();
        }

        #endregion
    }
}
