/*
 * Runs the engine as its service host would, through a subclass that calls OnStart and OnStop. The
 * manager then connects to it over TCP remoting on port 18085, registered in tblServer, and the
 * object explorer's proxy must be a transparent proxy that reads the machine name, the tasks and
 * the settings. A second test checks the monitor's processor figures after busy work, then calls
 * CollectData through reflection to see how a gap of several seconds is filled. The finally blocks
 * restore the remote port, the lease poll time and the server table for the tests that follow.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Autorun.Tests
{
    [Collection("Autorun")]
    public class RemotingTests
    {
        /// <summary>The engine service, started and stopped as its host does.</summary>
        class HostedService : EngineService
        {
            /// <summary>
            /// OnStart and OnStop are protected in the service base class, so only a subclass can
            /// call them.
            /// </summary>
            public void Begin() { OnStart(new string[0]); }
            public void End() { OnStop(); }
        }

        public RemotingTests()
        {
            Servers.Clear();
        }

        [Fact]
        public void ManagerReachesTheEngineServiceThroughRemoting()
        {
            Servers.AddTask("Samples.DebugTask");
            Servers.Sql("INSERT INTO tblServer (svrHost, svrPort, svrChannel) VALUES ('localhost', 18085, 'TCP')");
            ConfigurationManagement.Instance.RemotePort = 18085;
            HostedService service = new HostedService();
            MainForm window = new MainForm();
            // the lease manager polls often, and before each step below
            LifetimeServices.LeaseManagerPollTime = TimeSpan.FromMilliseconds(100);
            try
            {
                service.Begin();
                Assert.Equal(ServiceStatuses.Running, ServiceManagement.Instance.Status);
                Thread.Sleep(500);

                window.Show();
                TreeView registered = Ui.Find<TreeView>(Ui.Find<PaneRegisteredServers>(window));
                foreach (TreeNode node in registered.Nodes[0].Nodes)
                    if (node.Text == "localhost")
                        registered.SelectedNode = node;
                Ui.Raise(registered, "OnDoubleClick");
                ServerManagement proxy = Ui.Find<PaneObjectExplorer>(window).Proxy;
                // A transparent proxy means the calls below cross the remoting channel, not reach
                // the local singleton directly.
                Assert.True(RemotingServices.IsTransparentProxy(proxy));
                Assert.Equal(Environment.MachineName, proxy.Information.MachineName);
                Assert.Equal("Samples.DebugTask", proxy.Configuration.Tasks.Items[0].Caption);
                Assert.Equal("Tasks (1)", Ui.Find<TreeView>(Ui.Find<PaneObjectExplorer>(window)).Nodes[0].Nodes["TASKS"].Text);
                Thread.Sleep(500);
                // This call is made after the lease manager has polled several times since the
                // last one.
                Assert.Equal(18085, proxy.Configuration.RemotePort);

                // the drives that New lists cross to the manager; within one process Mono hands
                // the server's own object over, so the crossing is made here
                new BinaryFormatter().Serialize(new MemoryStream(), proxy.FileAccess.GetDrives());
            }
            finally
            {
                // Ten seconds is the runtime's usual lease poll time, put back so later tests run
                // with it.
                LifetimeServices.LeaseManagerPollTime = TimeSpan.FromSeconds(10);
                window.Close();
                service.End();
                ConfigurationManagement.Instance.RemotePort = 8085;
                Servers.Sql("DELETE FROM tblServer WHERE svrPort=18085");
            }
            // Ending the hosted service stops the engine.
            Assert.Equal(ServiceStatuses.Stopped, ServiceManagement.Instance.Status);
        }

        [Fact]
        public void MonitorShowsTheProcessorUsage()
        {
            MonitorManagement.Instance.Start();
            try
            {
                DateTime end = DateTime.Now.AddSeconds(3);
                // A busy loop for three seconds keeps the processor working, and the sleep lets
                // the monitor sample after it.
                while (DateTime.Now < end) { }
                Thread.Sleep(1100);
                int[,] data = MonitorManagement.Instance.Data;
                // Columns 1 and 2 of the processor row are read, and at least one must be above
                // zero.
                Assert.True(data[(int)Counters.ProcessorUsage, 1] + data[(int)Counters.ProcessorUsage, 2] > 0);
            }
            finally
            {
                MonitorManagement.Instance.Stop();
            }

            // a tick that comes four seconds after the last one at 100% fills the three seconds
            // between the two samples
            BindingFlags hidden = BindingFlags.Instance | BindingFlags.NonPublic;
            // The raw data holds one slot for each second of the day, indexed by the seconds since
            // midnight.
            int[,] raw = (int[,])typeof(MonitorManagement).GetField("rawData", hidden).GetValue(MonitorManagement.Instance);
            int now = (int)DateTime.Now.TimeOfDay.TotalSeconds;
            raw[(int)Counters.ProcessorUsage, now - 4] = 100;
            // With now = 1000, slot 996 is set to 100 and marked as the last sample; CollectData
            // then writes slot 1000, and slots 997 to 999 must lie between that new value and 100.
            typeof(MonitorManagement).GetField("lastOffset", hidden).SetValue(MonitorManagement.Instance, now - 4);
            typeof(MonitorManagement).GetMethod("CollectData", hidden).Invoke(MonitorManagement.Instance, new object[] { null });
            for (int second = now - 3; second < now; second++)
                Assert.InRange(raw[(int)Counters.ProcessorUsage, second], raw[(int)Counters.ProcessorUsage, now], 100);
        }
    }
}
