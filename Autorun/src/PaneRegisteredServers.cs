/*
 * Lists server entries stored in the tblServer database table under a fixed root and a built-in
 * server node, and raises OnConnectServer when one is double-clicked. Each stored node's key is
 * its svrId, which links the tree back to its row for connecting and for deleting through the
 * context menu. Each database helper builds its own connection from the ConnectionString setting
 * and releases it before returning.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;

namespace Autorun
{
    public partial class PaneRegisteredServers : PaneBase
    {
        /// <summary>
        /// Key of the top node; the handlers skip it, so it can neither connect nor be deleted.
        /// </summary>
        const string ROOT_NODE = "ROOT";

        #region Events

        public event ConnectServerEventHandler OnConnectServer;

        #endregion

        #region Methods

        public PaneRegisteredServers()
        {
            InitializeComponent();
        }

        private void PaneRegisteredServers_Load(object sender, EventArgs e)
        {
            LoadIcons();
            LoadRegisteredServers();
            myTree.ExpandAll();
        }

        private void myTree_DoubleClick(object sender, EventArgs e)
        {
            if (myTree.SelectedNode != null && myTree.SelectedNode.Name != ROOT_NODE)
            {
                // Key "0" marks the built-in server, which connects with default event arguments
                // instead of a database row.
                if (myTree.SelectedNode.Name == "0")   //Local Server
                {
                    OnConnectServer(this, new ConnectServerEventArgs());
                }
                else
                {
                    string query = "SELECT * FROM tblServer WHERE svrId=@svrId";
                    // Looks the row up by the node key; if the row no longer exists the table is
                    // empty and no event is raised.
                    DataTable dt = ExecuteDataTable(query, new SqlParameter("@svrId", myTree.SelectedNode.Name));

                    if (dt.Rows.Count > 0)
                    {
                        // The (int) cast unboxes svrPort, so the column must hold a 32-bit integer
                        // value.
                        OnConnectServer(this, new ConnectServerEventArgs(dt.Rows[0]["svrHost"].ToString(), (int)dt.Rows[0]["svrPort"], dt.Rows[0]["svrChannel"].ToString()));
                    }
                }
            }
        }

        private void myTree_MouseDown(object sender, MouseEventArgs e)
        {
            myTree.SelectedNode = myTree.HitTest(e.X, e.Y).Node;
        }

        private void myPopup_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (myTree.SelectedNode == null)
            {
                mnuUnregister.Enabled = false;
                return;
            }
            // Unregister is enabled only for stored servers, never for the root or the built-in
            // entry.
            mnuUnregister.Enabled = (myTree.SelectedNode.Name != ROOT_NODE && myTree.SelectedNode.Name != "0");
        }

 
        private void mnuUnregister_Click(object sender, EventArgs e)
        {
            // Repeats the Opening checks so the delete can only reach a stored server row, however
            // this handler is invoked.
            if (myTree.SelectedNode != null && myTree.SelectedNode.Name != ROOT_NODE && myTree.SelectedNode.Name != "0")
            {
                if (MessageBox.Show(string.Format("Are you sure you want to delete the registered server '{0}'?", myTree.SelectedNode.Text), System.Windows.Forms.Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    string query = "DELETE FROM tblServer WHERE svrId=@svrId";
                    ExecuteNonQuery(query, new SqlParameter("@svrId", myTree.SelectedNode.Name));
                    // Rebuilds the whole tree from the table so the removed entry disappears.
                    LoadRegisteredServers();
                }
            }
        }

        #region Private Methods

        private void LoadIcons()
        {
            myImages.Images.Clear();
            // Images are added by position: index 0 is the root icon and index 1 the server icon
            // used by every other node.
            myImages.Images.Add(global::Autorun.Properties.Resources.icoRegisteredServers);
            myImages.Images.Add(global::Autorun.Properties.Resources.icoConnectedServer);
        }

        public void LoadRegisteredServers()
        {
            myTree.Nodes.Clear();
            TreeNode root = myTree.Nodes.Add(ROOT_NODE, "Registered Servers", 0, 0);
            root.Nodes.Add("0", "(Built-In Server)", 1, 1);

            // In the designer only the two fixed nodes appear and no database call is made.
            if (this.DesignMode) return;

            string query = "SELECT * FROM tblServer ORDER BY svrHost";
            DataTable dt = ExecuteDataTable(query);
            foreach (DataRow row in dt.Rows)
            {
                // Rows arrive sorted by svrHost; each node is keyed by svrId as text and shows the
                // host name.
                root.Nodes.Add(row["svrId"].ToString(), row["svrHost"].ToString(), 1, 1);
            }
            myTree.ExpandAll();
        }

        #endregion

        #region Database Code

        private void ExecuteNonQuery(string query, params SqlParameter[] parameters)
        {
            SqlConnection con = new SqlConnection(global::Autorun.Properties.Settings.Default.ConnectionString);
            try
            {
                con.Open();
                SqlCommand cmd = con.CreateCommand();
                cmd.CommandText = query;
                cmd.Parameters.AddRange(parameters);
                cmd.ExecuteNonQuery();
                cmd.Connection = null;
                cmd = null;
            }
            finally
            {
                // Runs even when opening or executing throws, so the connection is closed before
                // the exception propagates.
                con.Close();
            }
        }

        private object ExecuteScalar(string query)
        {
            object result = null;

            SqlConnection con = new SqlConnection(global::Autorun.Properties.Settings.Default.ConnectionString);
            try
            {
                con.Open();
                SqlCommand cmd = con.CreateCommand();
                cmd.CommandText = query;
                // Yields the first column of the first row, or null when the query returns no
                // rows.
                result = cmd.ExecuteScalar();
                cmd.Connection = null;
                cmd = null;
            }
            finally
            {
                con.Close();
            }

            return result;
        }

        private DataTable ExecuteDataTable(string query, params SqlParameter[] parameters)
        {
            // The adapter opens and closes its own connection during Fill.
            SqlDataAdapter adapter = new SqlDataAdapter(query, global::Autorun.Properties.Settings.Default.ConnectionString);
            adapter.SelectCommand.Parameters.AddRange(parameters);
            DataSet ds = new DataSet();
            adapter.Fill(ds);
            // A statement that returns no result set fills no table, so callers receive null.
            if (ds.Tables.Count == 0) return null;

            return ds.Tables[0];
        }

        #endregion
        #endregion
    }
}
