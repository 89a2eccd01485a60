using System;
using ObvaVex.Targeting;
using Pribero.Compiler.DataModel;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// One point of a chart series: a device value at a time, with its type and unit.
    /// </summary>
    public class BaseDataPresentationItem
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public BaseDataPresentationItem(DateTime date, ValueUnion? value, DataKind dataKind, UnitOfMeasure uom, ISAI_VarUoMT? isai_uom)
        {
            Date = date;
            Value = value;
            DataKind = dataKind;
            Uom = uom;
            IsaiUom = isai_uom;
        }

        /// <summary>
        /// Gets the time of the value.
        /// </summary>
        public DateTime Date { get; }

        /// <summary>
        /// Gets the value, or null when none was read.
        /// </summary>
        public ValueUnion? Value { get; }

        /// <summary>
        /// Gets the value's type.
        /// </summary>
        public DataKind DataKind { get; }

        /// <summary>
        /// Gets the unit of measure.
        /// </summary>
        public UnitOfMeasure Uom { get; }

        /// <summary>
        /// Gets the unit of measure as the compiled application stores it, if any.
        /// </summary>
        public ISAI_VarUoMT? IsaiUom { get; }

        /// <summary>
        /// Gets whether the value is a boolean.
        /// </summary>
        public bool IsBoolean => DataKind == DataKind.BOOL;

        /// <summary>
        /// Gets whether the value is an integer.
        /// </summary>
        public bool IsInteger => DataKind == DataKind.INT || DataKind == DataKind.DINT;
    }
}
