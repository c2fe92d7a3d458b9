/*
 * Drives the manager's MainForm in-process. Double-clicking the built-in server in the registered
 * servers tree starts the engine and fills the object explorer, and each explorer node opens its
 * pane in the split container's second panel. The helpers find controls by type through Ui and
 * raise the handlers that a user's click would raise. A second test lists the tblServer rows and
 * removes one with the Delete key.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Xunit;

namespace Autorun.Tests
{
    [Collection("Autorun")]
    public class ManagerTests : IDisposable
    {
        /// <summary>
        /// A new form for each test, closed and disposed in Dispose, which xUnit calls after each
        /// test.
        /// </summary>
        readonly MainForm window;

        public ManagerTests()
        {
            Servers.Clear();
            window = new MainForm();
        }

        public void Dispose()
        {
            window.Close();
            window.Dispose();
        }

        PaneBase CurrentPane
        {
            // The shown pane is the first control of Panel2; null when no pane has been opened.
            get { return Ui.Find<SplitContainer>(window).Panel2.Controls.Count == 0 ? null : (PaneBase)Ui.Find<SplitContainer>(window).Panel2.Controls[0]; }
        }

        TreeView Registered { get { return Ui.Find<TreeView>(Ui.Find<PaneRegisteredServers>(window)); } }

        TreeView Explorer { get { return Ui.Find<TreeView>(Ui.Find<PaneObjectExplorer>(window)); } }

        void ConnectBuiltIn()
        {
            window.Show();
            // The node keyed "0" is the built-in server, which heads the list ahead of the table's
            // rows.
            Registered.SelectedNode = Registered.Nodes[0].Nodes["0"];
            // Ui.Raise calls the protected handler directly, since the test cannot click.
            Ui.Raise(Registered, "OnDoubleClick");
        }

        void Open(string node)
        {
            Explorer.SelectedNode = Explorer.Nodes[0].Nodes[node];
            Ui.Raise(Explorer, "OnClick");
        }

        [Fact]
        public void BuiltInServerFillsTheExplorerAndEachNodeOpensItsPane()
        {
            int task = Servers.AddTask("Samples.DebugTask").Id;
            // A single daily schedule, so the explorer should count one schedule next to the one
            // task.
            ScheduleManagement.Instance.Add(task, ScheduleTypes.Daily, DateTime.Today, DateTime.Today.AddHours(23), DateTime.MaxValue, DateTime.MaxValue, TimeSpan.Zero, 0, 0, 0, 0);
            ConnectBuiltIn();

            // Connecting to the built-in server is what started the service.
            Assert.Equal(ServiceStatuses.Running, ServiceManagement.Instance.Status);
            Assert.Equal(Environment.MachineName, Explorer.Nodes[0].Text);
            Assert.Equal("Tasks (1)", Explorer.Nodes[0].Nodes["TASKS"].Text);
            Assert.Equal("Schedules (1)", Explorer.Nodes[0].Nodes["SCHEDULES"].Text);
            Assert.Equal(string.Format("Events ({0})", LogManagement.Instance.LogEntriesCount), Explorer.Nodes[0].Nodes["EVENTS"].Text);
            Assert.IsType<ServerDashboard>(CurrentPane);
            Assert.Equal(Environment.MachineName + ": Information summary", CurrentPane.Caption);

            Open("SERVER");
            Assert.Same(ConfigurationManagement.Instance, Ui.Find<PropertyGrid>(CurrentPane).SelectedObject);
            Open("TASKS");
            Assert.Equal("Samples.DebugTask", Ui.Find<ListView>(CurrentPane).Items[0].Text);
            Open("SCHEDULES");
            Assert.Equal("Daily tasks", Ui.Find<ListView>(CurrentPane).Items[0].Group.Header);
            Open("EVENTS");
            Assert.Equal(LogManagement.Instance.LogEntriesCount, Ui.Find<ListView>(CurrentPane).Items.Count);

            // a pane that cancels the change stays
            window.OnChangingPane += (sender, e) => e.Cancel = true;
            Open("TASKS");
            Assert.IsType<PaneLog>(CurrentPane);

            window.Close();
            // Closing the window stops the built-in service it started.
            Assert.Equal(ServiceStatuses.Stopped, ServiceManagement.Instance.Status);
        }

        [Fact]
        public void RegisteredServersListsAndUnregistersTheRows()
        {
            Servers.Sql("INSERT INTO tblServer (svrHost, svrPort, svrChannel) VALUES ('otherhost', 9000, 'HTTP')");
            window.Show();
            TreeNodeCollection nodes = Registered.Nodes[0].Nodes;
            // Only otherhost is inserted here; localhost is a row already in the table, listed
            // after the built-in entry.
            Assert.Equal(new[] { "(Built-In Server)", "localhost", "otherhost" }, new[] { nodes[0].Text, nodes[1].Text, nodes[2].Text });

            // the menu's Delete key, pressed in the tree
            Registered.SelectedNode = nodes[2];
            // The answer for the confirmation box is set up before the key is sent, and box() is
            // called after it.
            Func<string> box = Ui.Answer("Yes");
            Message key = Message.Create(Registered.Handle, 0x100, (IntPtr)Keys.Delete, IntPtr.Zero);
            // PreProcessMessage returns true when the tree or its menu handled the key.
            Assert.True(Registered.PreProcessMessage(ref key));
            box();
            Assert.Equal(2, Registered.Nodes[0].Nodes.Count);
            // Two nodes and one row remain: the built-in entry is not a row, so only localhost is
            // left in tblServer.
            Assert.Equal(1, TableCount("SELECT * FROM tblServer"));
        }

        static int TableCount(string query)
        {
            DataTable table = new DataTable();
            new System.Data.SqlClient.SqlDataAdapter(query, Servers.ConnectionString).Fill(table);
            return table.Rows.Count;
        }
    }
}
