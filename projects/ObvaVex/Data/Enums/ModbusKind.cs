/*
 * Lists the four Modbus data kinds, with display strings supplied by EnumsStringsConverter.
 */
using System.ComponentModel;
using ObvaVex.Resources;

namespace ObvaVex.Data.Enums
{
    [TypeConverter(typeof(EnumsStringsConverter))]
    public enum ModbusKind
    {
        CoilStatus,
        InputStatus,
        HoldingRegister,
        InputRegister,
    }
}
