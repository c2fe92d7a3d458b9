using System;
using System.IO;
using System.Windows.Forms;

namespace Autorun
{
    public partial class BrowseFileDialog : Form
    {
        #region Fields
        /// <summary>
        /// Set by SetData, which must run before the dialog is used, because every handler calls
        /// the server through it.
        /// </summary>
        private ServerManagement _proxy;
        /// <summary>
        /// The full path of the folder whose classes the list shows. It is kept here because the
        /// tree's selection is gone once the modal dialog has closed.
        /// </summary>
        private string _folder;
        #endregion 

        #region BaseClass Members
        public BrowseFileDialog() : base()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the selected assembly path.
        /// </summary>
        public string AssemblyPath
        {
            get
            {
                // The folder is the full path on the server and the second column holds the
                // assembly file name. For example, "C:\Tools" and "Jobs.dll" give
                // "C:\Tools\Jobs.dll".
                if (_folder != null && lstFile.SelectedItems.Count > 0)
                    return Path.Combine(_folder, lstFile.SelectedItems[0].SubItems[1].Text);
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets the selected assembly name.
        /// </summary>
        public string AssemblyName
        {
            get
            {
                if (lstFile.SelectedItems.Count > 0)
                    return lstFile.SelectedItems[0].SubItems[1].Text;
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets the selected class name.
        /// </summary>
        public string ClassName
        {
            get
            {
                if (lstFile.SelectedItems.Count > 0)
                    return lstFile.SelectedItems[0].Text;
                else
                    return null;
            }
        }
        #endregion

        public void SetData(ServerManagement proxy)
        {
            this.Cursor = Cursors.WaitCursor;

            // Store the Proxy
            _proxy = proxy;

            // Get the drives on the target computer
            string[] list = _proxy.FileAccess.GetDrives();

            // Create a DataTable
            System.Data.DataTable table = new System.Data.DataTable();
            table.Columns.Add("ValueMember");
            table.Columns.Add("DisplayMember");

            // Populate the table
            foreach (var name in list)
            {
                DriveInfo item = new DriveInfo(name);
                // Drives that are not ready are skipped, since their volume label cannot be read.
                // An unlabeled fixed drive shows as "C:\ - (Fixed)".
                if (item.IsReady)
                    table.Rows.Add(item.Name, string.Format("{0} - {1}", item.Name, (item.VolumeLabel != null && item.VolumeLabel.Length > 0) ? item.VolumeLabel : "(" + item.DriveType.ToString() + ")"));
            }

            // Set the drives
            cbDrive.DisplayMember = "DisplayMember";
            // The members are set before DataSource. Binding selects the first drive, which raises
            // SelectedIndexChanged and loads its folders, so _proxy has to be stored first.
            cbDrive.ValueMember = "ValueMember";
            cbDrive.DataSource = table;

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Occurs when the current drive has been changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbDrive_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            // Clear the tree
            tvFolder.Nodes.Clear();

            // With no drive selected the tree stays empty.
            if (cbDrive.SelectedIndex != -1)
            {
                // Get the folders on the target computer
                string value = cbDrive.SelectedValue.ToString();
                string[] list = _proxy.FileAccess.GetDirectories(value);

                // Populate the folders
                if (list != null)
                {
                    foreach (var item in list)
                    {
                        // Node keys are full paths; the text drops the drive root, which already
                        // ends in a separator. "C:\Tools" under "C:\" shows as "Tools".
                        TreeNode node = tvFolder.Nodes.Add(item, item.Substring(value.Length));
                        // The placeholder gives the node an expand button without a server call.
                        // The "$" prefix keeps its key apart from a real folder path.
                        node.Nodes.Add("$" + item, "<Load SubFolders>");
                    }
                }
            }

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Occurs when a node has been collapsed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvFolder_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            // Collapsing discards the loaded children, so the next expand reloads them from the
            // server.
            e.Node.Nodes.Clear();
            e.Node.Nodes.Add("$" + e.Node.Name, "<Load SubFolders>");
        }

        /// <summary>
        /// Occurs before a node is expanded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvFolder_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // Get the folder
            string value = e.Node.Name;

            // Clear all nodes in the tree
            e.Node.Nodes.Clear();

            // Populate the tree
            string[] list = _proxy.FileAccess.GetDirectories(value);

            // Populate the folders
            if (list != null)
            {
                foreach (var item in list)
                {
                    // The +1 skips the separator after the parent path: "C:\Tools\Bin" under
                    // "C:\Tools" shows as "Bin".
                    TreeNode node = e.Node.Nodes.Add(item, item.Substring(value.Length + 1));
                    node.Nodes.Add("$" + item, "<Load SubFolders>");
                }
            }
        }

        /// <summary>
        /// Occurs when the node selection has been changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvFolder_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Clear the list
            lstFile.Items.Clear();
            _folder = e.Node.Name;
            var list = _proxy.FileAccess.GetFiles(e.Node.Name);

            for (int n = 0; n < list.Count; n++)
            {
                // Keys fill the class column and the matching values the assembly column, paired
                // by index.
                ListViewItem item = lstFile.Items.Add(list.Keys[n]);
                item.SubItems.Add(list.Values[n]);
            }

            lstFile.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            lstFile.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        /// <summary>
        /// The dialog closes with OK only when a class is selected. Double-clicking the list routes
        /// here as well.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            if (lstFile.SelectedItems.Count > 0)
                this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Occurs when a key has been pressed in the tree.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvFolder_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Expand the current node
                if (tvFolder.SelectedNode != null)
                    tvFolder.SelectedNode.Expand();

                // The key press is marked handled once Enter has expanded the node.
                e.SuppressKeyPress = true;
            }
        }
    }
}
