/*
 * Shows a tree summarizing one server connection and opens the matching detail pane when a node is
 * clicked. Setting Proxy rebuilds the tree from the connection's machine name and its task,
 * schedule and event counts. It then selects the root and simulates a click so the dashboard pane
 * opens. Node keys double as image keys and as the case labels in the click handler, so the
 * constants tie the three together.
 */
using System;
using System.Windows.Forms;

namespace Autorun
{
    public partial class PaneObjectExplorer : PaneBase
    {
        /// <summary>
        /// Key shared by the root node, its icon and the dashboard case in the click handler.
        /// </summary>
        const string ROOT_NODE = "ROOT";

        const string NODE_SERVER = "SERVER";
        const string NODE_TASKS = "TASKS";
        const string NODE_SCHEDULES = "SCHEDULES";
        const string NODE_EVENTS = "EVENTS";

        const string ICO_REFRESH = "icoRefresh";

        public PaneObjectExplorer()
        {
            InitializeComponent();
        }

        private void PaneObjectExplorer_Load(object sender, EventArgs e)
        {
            LoadIcons();
            // Must follow LoadIcons, since the indexer looks the image up by key in the freshly
            // filled list.
            mnuRefresh.Image = myImages.Images[ICO_REFRESH];
            myTree.ExpandAll();
        }

        #region Properties

        public ServerManagement Proxy
        {
            get { return _proxy; }
            // Every assignment, null included, rebuilds the tree, and with a non-null proxy it
            // reopens the dashboard pane.
            set { _proxy = value; LoadObjectTree(); }
        }

        #endregion

        #region Tree events

        private void myTree_MouseDown(object sender, MouseEventArgs e)
        {
            // Selects the node under the pointer before Click or the context menu act, so a
            // right-click targets that node; clicking empty space clears the selection.
            myTree.SelectedNode = myTree.HitTest(e.X, e.Y).Node;
        }

        private void myTree_Click(object sender, EventArgs e)
        {
            if (myTree.SelectedNode != null)
            {
                // The "(Not Connected)" placeholder has no key, so no case matches and nothing
                // opens.
                switch (myTree.SelectedNode.Name)
                {
                    case ROOT_NODE:
                        _parent.ShowPane(typeof(ServerDashboard), new ShowPaneEventArgs(this._proxy));
                        break;

                    case NODE_SERVER:
                        _parent.ShowPane(typeof(PaneServer), new ShowPaneEventArgs(this._proxy));
                        break;

                    case NODE_TASKS:
                        _parent.ShowPane(typeof(PaneTasks), new ShowPaneEventArgs(this._proxy )); 
                        break;

                    case NODE_SCHEDULES:
                        _parent.ShowPane(typeof(PaneSchedules), new ShowPaneEventArgs(this._proxy));
                        break;

                    case NODE_EVENTS:
                        _parent.ShowPane(typeof(PaneLog), new ShowPaneEventArgs(this._proxy));
                        break;
                }
            }
        }
        #endregion

        private void mnuRefresh_Click(object sender, EventArgs e)
        {
            LoadObjectTree();
        }

        #region Load Processes

        private void LoadIcons()
        {
            myImages.Images.Clear();
            myImages.Images.Add(ROOT_NODE, global::Autorun.Properties.Resources.icoConnectedServer);
            myImages.Images.Add(ICO_REFRESH, global::Autorun.Properties.Resources.icoRefresh);
            myImages.Images.Add(NODE_TASKS, global::Autorun.Properties.Resources.icoTaskList);
            myImages.Images.Add(NODE_SCHEDULES, global::Autorun.Properties.Resources.icoScheduleList);
            myImages.Images.Add(NODE_EVENTS, global::Autorun.Properties.Resources.icoEvents);
            myImages.Images.Add(NODE_SERVER, global::Autorun.Properties.Resources.icoRegisteredServers);
        }

        private void LoadObjectTree()
        {
            myTree.Nodes.Clear();
            if (_proxy == null)
            {
                // The placeholder is added by text only, and its empty Name keeps myTree_Click
                // from acting on it.
                myTree.Nodes.Add("(Not Connected)");
                return;
            }

            TreeNode rootNode = myTree.Nodes.Add(ROOT_NODE, _proxy.Information.MachineName, ROOT_NODE, ROOT_NODE);
            rootNode.Nodes.Add(NODE_SERVER, "Configuration", NODE_SERVER, NODE_SERVER);
            // Counts are read once at build time, e.g. "Tasks (3)" for three tasks; they change
            // only through Refresh or a new Proxy.
            rootNode.Nodes.Add(NODE_TASKS, string.Format("Tasks ({0})", _proxy.Configuration.Tasks.Items.Count), NODE_TASKS, NODE_TASKS);
            rootNode.Nodes.Add(NODE_SCHEDULES, string.Format("Schedules ({0})", _proxy.Scheduler.Items.Count), NODE_SCHEDULES, NODE_SCHEDULES);
            rootNode.Nodes.Add(NODE_EVENTS, string.Format("Events ({0})", _proxy.Log.LogEntriesCount), NODE_EVENTS, NODE_EVENTS);
            myTree.ExpandAll();
            myTree.SelectedNode = rootNode;

            // Opens the dashboard for the new root as if the user had clicked it; the handler does
            // not use its null arguments.
            myTree_Click(null, null);
        }

        #endregion
    }
}
