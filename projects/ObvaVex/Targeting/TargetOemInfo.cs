using System;
using ObvaVex.Communication;

namespace ObvaVex.Targeting
{
    /// <summary>
    /// The OEM info of the connected controller: the factory data, and the own values (OV_) the commissioning app
    /// programs. It holds what <see cref="UpdateOemInfo" /> last read; the OV_ values set are written by
    /// <see cref="WriteOemInfo" />.
    /// </summary>
    public class TargetOemInfo
    {
        #region Attributes

        private readonly Func<ICommMaster> master;
        private CommMasterTypes.OemInfo info = new CommMasterTypes.OemInfo();

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes the OEM info of the controller reached through a link.
        /// </summary>
        /// <param name="master">Gives the link to the connected controller, or null when none.</param>
        public TargetOemInfo(Func<ICommMaster> master) => this.master = master;

        #endregion
        #region Properties

        /// <summary>
        /// Gets the OEM's id.
        /// </summary>
        public OemId OemID => new OemId(info.OemID);

        /// <summary>Gets the own OEM id.</summary>
        public OemId OV_OemID => new OemId(info.OV_OemID);

        /// <summary>Gets the own machine code.</summary>
        public string OV_MachineCode => info.OV_MachineCode;

        /// <summary>Gets the machine code of the factory data.</summary>
        public string MachineCode => info.MachineCode;

        /// <summary>Gets the first free OEM field.</summary>
        public string OemField1 => info.OemField1;

        /// <summary>Gets the second free OEM field.</summary>
        public string OemField2 => info.OemField2;

        /// <summary>Gets the third free OEM field.</summary>
        public string OemField3 => info.OemField3;

        /// <summary>Gets the production date.</summary>
        public DateTime ProductionDate => info.ProductionDate;

        /// <summary>Gets or sets the production number of the day.</summary>
        public uint OV_DayProductionNumber { get => info.OV_DayProductionNumber; set => info.OV_DayProductionNumber = value; }

        /// <summary>Gets or sets the production number of the week.</summary>
        public uint OV_WeekProductionNumber { get => info.OV_WeekProductionNumber; set => info.OV_WeekProductionNumber = value; }

        /// <summary>Gets or sets the production number of the year.</summary>
        public uint OV_YearProductionNumber { get => info.OV_YearProductionNumber; set => info.OV_YearProductionNumber = value; }

        /// <summary>Gets or sets the clone count of the day.</summary>
        public uint OV_DayClone { get => info.OV_DayClone; set => info.OV_DayClone = value; }

        /// <summary>Gets or sets the clone count of the week.</summary>
        public uint OV_WeekClone { get => info.OV_WeekClone; set => info.OV_WeekClone = value; }

        /// <summary>Gets or sets the clone count of the year.</summary>
        public uint OV_YearClone { get => info.OV_YearClone; set => info.OV_YearClone = value; }

        /// <summary>Gets or sets the test count of the day.</summary>
        public uint OV_DayTest { get => info.OV_DayTest; set => info.OV_DayTest = value; }

        /// <summary>Gets or sets the test count of the week.</summary>
        public uint OV_WeekTest { get => info.OV_WeekTest; set => info.OV_WeekTest = value; }

        /// <summary>Gets or sets the test count of the year.</summary>
        public uint OV_YearTest { get => info.OV_YearTest; set => info.OV_YearTest = value; }

        /// <summary>Gets or sets whether the own values were programmed.</summary>
        public bool OV_IsProgrammed { get => info.OV_IsProgrammed; set => info.OV_IsProgrammed = value; }

        #endregion
        #region Methods

        /// <summary>
        /// Reads the OEM info from the controller; on an error the values read last stay.
        /// </summary>
        /// <returns>The error, empty on success.</returns>
        public string UpdateOemInfo()
        {
            var link = master();
            if (link == null)
                return CommErr.GetErrDescr(Err.NotConnected);
            var error = link.ReadOemInfo(out var read);
            if (string.IsNullOrEmpty(error))
                info = read;
            return error;
        }

        /// <summary>
        /// Writes the OEM info, with the values set, to the controller.
        /// </summary>
        /// <returns>The error, empty on success.</returns>
        public string WriteOemInfo() => master()?.WriteOemInfo(info) ?? CommErr.GetErrDescr(Err.NotConnected);

        #endregion
    }
}
