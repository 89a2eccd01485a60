/*
 * Flashes a firmware pack onto the workspace's connected controller on a pool thread and reports
 * the outcome through onDone: null on success, otherwise the error text. Flash runs the
 * bootloader, then the firmware, then the application. Each step runs only when the pack contains
 * that part and every earlier step returned empty text. Progress and cancellation pass through one
 * local callback bound to the LoadingOperation.
 */
using System;
using System.Threading.Tasks;
using ObvaVex.Commissioning.Mobile.Services.Contracts;
using ObvaVex.Communication;
using ObvaVex.Components.Services;
using ObvaVex.Targeting;
using ObvaVex.Targeting.BusinessModels;

namespace ObvaVex.Commissioning.Mobile.Services
{
    /// <summary>
    /// Updates the controller from a firmware pack: the bootloader and the firmware the pack holds are flashed,
    /// each taking the pack's version, then its application is downloaded.
    /// </summary>
    public class UpdateService : IUpdateService
    {
        #region Methods

        /// <inheritdoc />
        public Task Update(MobileWorkspace workspace, Action<string> onDone, byte[] pack, LoadingOperation operation)
        {
            return Task.Run(() =>
            {
                string error;
                // Any exception, including one thrown while parsing the pack, becomes the reported
                // message, so onDone is still invoked when given.
                try
                {
                    error = Flash(workspace.CurrentTarget, new SmartPacket(pack), pack, operation);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                // An empty error text is turned into null, so onDone receives null only on
                // success.
                onDone?.Invoke(string.IsNullOrEmpty(error) ? null : error);
            });
        }

        private static string Flash(RuntimeTarget target, SmartPacket packet, byte[] pack, LoadingOperation operation)
        {
            var master = target?.Master;
            // A missing target, a missing master or an offline target stops here, before anything
            // is sent.
            if (master == null || !target.OnLine)
                return CommErr.GetErrDescr(Err.NotConnected);

            // Given to each firmware transfer. It forwards progress and returns OpCancelled once
            // the operation is cancelled, otherwise NoError, including when no operation is given.
            Err Progress(int done, int total)
            {
                operation?.UpdateProgress(done, total);
                return operation?.IsCanceled == true ? Err.OpCancelled : Err.NoError;
            }

            // Empty text means success. Later steps run only while it stays empty, so a failed
            // bootloader flash skips both the firmware and the application.
            var error = string.Empty;
            if (packet.ContainsBoot)
                error = master.UpdateFirmware(CommMasterTypes.FirmwareKinds.Bootloader, packet.TryGetBinaryInfo(SmartPacketBinary.Boot).Version, packet.TryGetBinaryInfo(SmartPacketBinary.Boot).Data, Progress);
            if (string.IsNullOrEmpty(error) && packet.ContainsFirmware)
                error = master.UpdateFirmware(CommMasterTypes.FirmwareKinds.Firmware, packet.TryGetBinaryInfo(SmartPacketBinary.Firmware).Version, packet.TryGetBinaryInfo(SmartPacketBinary.Firmware).Data, Progress);
            if (string.IsNullOrEmpty(error) && packet.ContainsApplication)
                error = target.FullDownloadSmart(packet.TryGetBinaryInfo(SmartPacketBinary.Application).Data, operation);
            return error;
        }

        #endregion
    }
}
