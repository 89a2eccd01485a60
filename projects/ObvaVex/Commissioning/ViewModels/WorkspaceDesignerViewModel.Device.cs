using ObvaVex.Commissioning.Mobile.Legacy;
using ObvaVex.Commissioning.Mobile.Modbus;
using ObvaVex.Targeting;

namespace ObvaVex.Commissioning.ViewModels
{
    /// <summary>
    /// The connected controller's OEM info, files, parameter values and legacy log, each read through the current
    /// target's link.
    /// </summary>
    public abstract partial class WorkspaceDesignerViewModel
    {
        #region Attributes

        private TargetOemInfo targetOemInfo;
        private AvalonDevice avalonDevice;
        private LegacyManager legacyManager;

        #endregion
        #region Properties

        /// <summary>
        /// Gets the OEM info of the connected controller.
        /// </summary>
        public TargetOemInfo TargetOemInfo => targetOemInfo ??= new TargetOemInfo(() => CurrentTarget?.Master);

        /// <summary>
        /// Gets the files and parameter values of the connected controller.
        /// </summary>
        public AvalonDevice AvalonDevice => avalonDevice ??= new AvalonDevice(() => CurrentTarget?.Master);

        /// <summary>
        /// Gets the reader of the connected legacy controller's log.
        /// </summary>
        public LegacyManager LegacyManager => legacyManager ??= new LegacyManager(() => CurrentTarget?.Master);

        /// <summary>
        /// Gets or sets the slave id the connected controller reported over Modbus, or null.
        /// </summary>
        public CurrentSlaveIdResponse CurrentSlaveIdResponse { get; protected set; }

        #endregion
    }
}
