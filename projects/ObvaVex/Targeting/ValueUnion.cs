using System;

namespace ObvaVex.Targeting
{
    /// <summary>
    /// A device value; the field that holds it depends on its <see cref="DataKind"/>.
    /// </summary>
    public struct ValueUnion
    {
        /// <summary>
        /// The value of a BOOL.
        /// </summary>
        public bool BOOL;

        /// <summary>
        /// The value of an INT or a DINT.
        /// </summary>
        public int INT;

        /// <summary>
        /// The value of a FLOAT.
        /// </summary>
        public float FLOAT;

        /// <summary>
        /// The value of a date.
        /// </summary>
        public DateTime DATE;

        /// <summary>
        /// The value of a String.
        /// </summary>
        public string STRING;
    }
}
