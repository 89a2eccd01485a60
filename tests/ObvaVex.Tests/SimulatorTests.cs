/*
 * Checks that the default simulated controller comes with a demo package. After a local HTTP
 * connection, the mobile workspace shows its identity, signature, profile values, alarms and
 * device logs, and the test waits for the first monitoring pass before reading any of them.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObvaVex.Commissioning;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Communication;
using Xunit;

namespace ObvaVex.Tests
{
    public class SimulatorTests
    {
        [Fact]
        public async Task TheDefaultSimulatorHoldsItsApplication()
        {
            TestHost.Start();
            SimulatedController.ResetAll();
            // The cast with "as" yields null if the resolved view model is not a MobileWorkspace,
            // and the following call would then fail.
            var workspace = IoC.Instance.Resolve<WorkspaceDesignerViewModel>() as MobileWorkspace;

            // No address is given, so the workspace connects to the default simulated controller.
            await workspace.ConnectLocal(ConnectionType.Http, null, null);
            Assert.True(SpinWait.SpinUntil(() => workspace.FirstMonitoringCompleted, 5000));

            Assert.Equal("1/SIMDEMO/1.0", $"{workspace.Paths.OemId}/{workspace.Paths.ProductId}/{workspace.Paths.ProjectVersion}");
            Assert.True(workspace.IsSigned().Item1);
            Assert.Equal("4", workspace.ActiveProfile.Parameters.First(p => p.Name == "SP").Value);
            Assert.NotNull(workspace.GetDate(workspace.ActiveProfile));
            Assert.Equal("High temperature", workspace.GetActiveAlarms().Single().Code.Name);
            Assert.Equal(3, workspace.GetAlarmsHistory().Count());
            // Both the alarm history and the data log are expected to hold three entries from the
            // demo package.
            Assert.Equal(3, (await workspace.ReadDeviceLogsAsync(null)).DataLog.Length);
            await workspace.Close(false);
        }
    }
}
