// Stand-in for the controller's communication library: the data types of the controller's commissioning data, its
// alarms, OEM info and firmware.
namespace ObvaVex.Communication
{
    using System;

    /// <summary>
    /// Data types of the controller link.
    /// </summary>
    public partial class CommMasterTypes
    {
        #region [Enums]

        /// <summary>The firmware images a controller holds.</summary>
        public enum FirmwareKinds
        {
            /// <summary>The bootloader.</summary>
            Bootloader,
            /// <summary>The firmware.</summary>
            Firmware
        }

        #endregion

        #region [Classes]

        /// <summary>A parameter of the application: where its value lies in the controller's memory and how to read it.</summary>
        public class ParameterDefinition
        {
            /// <summary>Gets or sets the name.</summary>
            public string Name { get; set; }
            /// <summary>Gets or sets the description.</summary>
            public string Description { get; set; }
            /// <summary>Gets or sets the address of the value.</summary>
            public uint Address { get; set; }
            /// <summary>Gets or sets the data type: BOOL (1 byte), INT (2), DINT (4) or FLOAT (4), little-endian.</summary>
            public string DataType { get; set; }
            /// <summary>Gets or sets the size of the value in bytes.</summary>
            public int Size { get; set; }
            /// <summary>Gets or sets whether the controller refuses writes to the value.</summary>
            public bool ReadOnly { get; set; }
            /// <summary>Gets or sets the lowest value allowed, or null.</summary>
            public string Min { get; set; }
            /// <summary>Gets or sets the highest value allowed, or null.</summary>
            public string Max { get; set; }
            /// <summary>Gets or sets the unit symbol.</summary>
            public string Unit { get; set; }
            /// <summary>
            /// Gets or sets what the parameter is for, by the app's attribute names, or null: one marked ActiveAlarm holds
            /// the number of alarms on, one marked Alarms the number of events in the alarm log.
            /// </summary>
            public string[] Attributes { get; set; }
        }

        /// <summary>An alarm event: an alarm going on (Active) or off.</summary>
        public class AlarmEvent
        {
            /// <summary>Gets or sets the alarm code.</summary>
            public int Code { get; set; }
            /// <summary>Gets or sets the alarm name.</summary>
            public string Name { get; set; }
            /// <summary>Gets or sets the controller time of the event.</summary>
            public DateTime TimeStamp { get; set; }
            /// <summary>Gets or sets whether the alarm went on (true) or off.</summary>
            public bool Active { get; set; }
        }

        /// <summary>
        /// The OEM info of a controller: the factory data, and the own values (OV_) the commissioning app programs.
        /// </summary>
        public class OemInfo
        {
            /// <summary>Gets or sets the OEM id of the factory data.</summary>
            public uint OemID { get; set; }
            /// <summary>Gets or sets the machine code of the factory data.</summary>
            public string MachineCode { get; set; }
            /// <summary>Gets or sets the first free OEM field.</summary>
            public string OemField1 { get; set; }
            /// <summary>Gets or sets the second free OEM field.</summary>
            public string OemField2 { get; set; }
            /// <summary>Gets or sets the third free OEM field.</summary>
            public string OemField3 { get; set; }
            /// <summary>Gets or sets the production date.</summary>
            public DateTime ProductionDate { get; set; }
            /// <summary>Gets or sets the own OEM id; 0 or 0xFFFFFFFF (erased) mean none.</summary>
            public uint OV_OemID { get; set; }
            /// <summary>Gets or sets the own machine code.</summary>
            public string OV_MachineCode { get; set; }
            /// <summary>Gets or sets the production number of the day, week and year.</summary>
            public uint OV_DayProductionNumber { get; set; }
            /// <inheritdoc cref="OV_DayProductionNumber" />
            public uint OV_WeekProductionNumber { get; set; }
            /// <inheritdoc cref="OV_DayProductionNumber" />
            public uint OV_YearProductionNumber { get; set; }
            /// <summary>Gets or sets the clone count of the day, week and year.</summary>
            public uint OV_DayClone { get; set; }
            /// <inheritdoc cref="OV_DayClone" />
            public uint OV_WeekClone { get; set; }
            /// <inheritdoc cref="OV_DayClone" />
            public uint OV_YearClone { get; set; }
            /// <summary>Gets or sets the test count of the day, week and year.</summary>
            public uint OV_DayTest { get; set; }
            /// <inheritdoc cref="OV_DayTest" />
            public uint OV_WeekTest { get; set; }
            /// <inheritdoc cref="OV_DayTest" />
            public uint OV_YearTest { get; set; }
            /// <summary>Gets or sets whether the own values were programmed.</summary>
            public bool OV_IsProgrammed { get; set; }

            /// <summary>Gets a copy.</summary>
            public OemInfo Clone() => (OemInfo)this.MemberwiseClone();
        }

        #endregion
    }
}
