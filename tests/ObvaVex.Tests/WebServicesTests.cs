/*
 * Tests the CGI web API that the local web server exposes over a workspace connected to the
 * simulated controller on port 4200. ConnectToSimulator defines three parameters and two alarm
 * names, writes their values into the device's memory and raises both alarms. It then connects the
 * mobile workspace and initializes the dynamic UI view model. Get fetches a path from the local
 * server and splits the CSV answer into lines, which the tests compare with the device's memory
 * and alarms.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ObvaVex.Commissioning;
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Commissioning.WebServices.PriberoCGI.Services;
using ObvaVex.Communication;
using Xunit;

namespace ObvaVex.Tests
{
    public class WebServicesTests
    {
        private static readonly HttpClient Client = new HttpClient();

        private static async Task<MobileWorkspace> ConnectToSimulator()
        {
            TestHost.Start();
            SimulatedController.ResetAll();
            var controller = SimulatedController.ForPort(4200);
            // FZN is a 4-byte DINT at 0x100 limited to -50..50. HYS is a 2-byte INT at 0x104, and
            // SER is an 8-byte read-only STRING at 0x200.
            controller.Parameters.Add(new CommMasterTypes.ParameterDefinition { Name = "FZN", Description = "Setpoint", Address = 0x100, DataType = "DINT", Size = 4, Min = "-50", Max = "50" });
            controller.Parameters.Add(new CommMasterTypes.ParameterDefinition { Name = "HYS", Description = "Hysteresis", Address = 0x104, DataType = "INT", Size = 2 });
            controller.Parameters.Add(new CommMasterTypes.ParameterDefinition { Name = "SER", Description = "Serial", Address = 0x200, DataType = "STRING", Size = 8, ReadOnly = true });
            controller.WriteMemory(0x100, BitConverter.GetBytes(18));
            controller.WriteMemory(0x104, BitConverter.GetBytes((short)2));
            // Only the first byte of SER is set, so it reads as "A".
            controller.MemoryBytes[0x200] = (byte)'A';
            controller.AlarmNames[3] = "High temperature";
            controller.AlarmNames[7] = "Low pressure";
            controller.RaiseAlarm(3);
            controller.RaiseAlarm(7);

            var workspace = IoC.Instance.Resolve<WorkspaceDesignerViewModel>() as MobileWorkspace;
            await workspace.ConnectLocal(ConnectionType.Http, "localhost:4200", null);
            // DataLoaded must already be true when ConnectLocal finishes; the test does not wait
            // for it.
            Assert.True(workspace.DataLoaded);
            IoC.Instance.Resolve<DynamicUIViewModel>().Initialize();
            return workspace;
        }

        private static async Task<string[]> Get(string path)
        {
            var text = await Client.GetStringAsync($"http://127.0.0.1:{TestHost.LocalPort}/{path}");
            // Splits on CRLF or LF and drops empty lines, so a trailing newline adds no row.
            return text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public async Task TheCgiApiServesTheWorkspaceOfTheController()
        {
            var workspace = await ConnectToSimulator();
            var fzn = workspace.ActiveProfile.Parameters.First(p => p.Name == "FZN");
            var id = PriberoCGIUtilities.GetParameterGeneratedId(fzn);

            var all = await Get("getvar.csv?all=1");
            Assert.Equal("name,id,desc,type,access,val", all[0]);
            Assert.Contains($"FZN,{id},Setpoint,DINT,RW,18", all);
            Assert.Contains(all, row => row.StartsWith("SER,") && row.EndsWith(",R,A"));
            // Four lines are the header plus one row for each of the three parameters.
            Assert.Equal(4, all.Length);
            Assert.Equal(new[] { all[0], "HYS," + PriberoCGIUtilities.GetParameterGeneratedId(workspace.ActiveProfile.Parameters.First(p => p.Name == "HYS")) + ",Hysteresis,INT,RW,2" }, await Get("getvar.csv?name=HYS"));
            Assert.Equal(new[] { all[0], $"FZN,{id},Setpoint,DINT,RW,18" }, await Get($"getvar.csv?id={id}"));

            // Each parameter gets a status row in query order. FZN is written, SER is refused as
            // ReadOnly, and HYS=abc is not a number, so it gives Error and keeps its value 2.
            var set = await Get("setvar.csv?FZN=25&SER=B&HYS=abc");
            Assert.Equal("name,id,desc,type,access,val,status", set[0]);
            Assert.EndsWith(",RW,25,OK", set[1]);
            Assert.EndsWith(",R,A,ReadOnly", set[2]);
            Assert.EndsWith(",RW,2,Error", set[3]);
            Assert.Equal(25, BitConverter.ToInt32(SimulatedController.ForPort(4200).ReadMemory(0x100, 4), 0));
            // The generated id works as a key in setvar just like the name does.
            Assert.EndsWith(",RW,18,OK", (await Get($"setvar.csv?{id}=18"))[1]);
            // 99 is above FZN's Max of 50, so the write gives Error and memory keeps 18.
            Assert.EndsWith(",Error", (await Get("setvar.csv?FZN=99"))[1]);
            Assert.Equal(18, BitConverter.ToInt32(SimulatedController.ForPort(4200).ReadMemory(0x100, 4), 0));
        }

        [Fact]
        public async Task TheAlarmsEndpointReadsResetsAndWipesTheControllerAlarms()
        {
            await ConnectToSimulator();

            var active = await Get("alarms.cgi?action=getActive");
            Assert.Equal("id,name,timestamp", active[0]);
            Assert.Equal(new[] { "3", "7" }, active.Skip(1).Select(r => r.Split(',')[0]).OrderBy(c => c));
            // Three lines are the header plus one history row for each of the two raised alarms.
            Assert.Equal(3, (await Get("alarms.cgi?action=getHistory")).Length);

            // Resetting alarm 3 removes it from the active list and adds a "Deactive" event for it
            // to the history.
            await Get("alarms.cgi?action=resetAlarm&id=3");
            Assert.Equal(new[] { "7" }, (await Get("alarms.cgi?action=getActive")).Skip(1).Select(r => r.Split(',')[0]));
            var history = await Get("alarms.cgi?action=getHistory");
            Assert.Equal("TIME,ID,NAME,EVENT,VAR1,VAR2", history[0]);
            Assert.Contains(history, row => row.EndsWith(",3,High temperature,Deactive,,"));
            Assert.Equal(6, (await Get("alarms.cgi?action=getAll")).Length);

            // resetAlarm without an id clears every active alarm, leaving only the header line.
            await Get("alarms.cgi?action=resetAlarm");
            Assert.Single(await Get("alarms.cgi?action=getActive"));
            await Get("alarms.cgi?action=wipeHistory");
            Assert.Single(await Get("alarms.cgi?action=getHistory"));
            // The simulator holds no logs, so getlogids.csv answers an empty JSON array.
            Assert.Equal(new[] { "[]" }, await Get("getlogids.csv"));
        }
    }
}
