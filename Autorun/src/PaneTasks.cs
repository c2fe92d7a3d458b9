/*
 * Lists the tasks registered in a remote server's configuration and lets the user create, edit,
 * verify, delete and run them from a context menu. Initialize stores the presenter, subscribes to
 * its pane-change event, takes a ServerManagement from the first show argument and fills the list.
 * RefreshInformation rebuilds every row from _proxy.Configuration.Tasks and stores each task's Id
 * in the row Tag. Each menu handler reads that Id from the first selected row, passes it to the
 * task collection or scheduler, and refreshes where the list may have changed.
 */
#region References

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autorun.Properties;

#endregion


namespace Autorun
{
    public class PaneTasks : PaneBase
    {
        #region Designer fields

        private IContainer components;
        private ListView myList;
        private ColumnHeader colCaption;
        private ImageList myImages;
        private ColumnHeader colAssembly;
        private ColumnHeader colClass;
        private ColumnHeader colUsed;
        private ColumnHeader colPath;
        private ContextMenuStrip myPopup;
        private ToolStripMenuItem mnuNew;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem mnuDelete;
        private ToolStripMenuItem mnuVerify;
        private ToolStripMenuItem mnuEdit;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem mnuRun;

        #endregion

        #region Constructor

        public PaneTasks()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because that call creates myImages; the icon
            // added here becomes image index 0, which every row uses.
            LoadIcons();
        }

        #endregion

        #region ModuleBase Members

        /// <summary>
        /// Implements module's initialization code
        /// </summary>
        /// <param name="sender">Parent object, must be an IPresenter type</param>
        /// <param name="e">Show configuration</param>
        public override bool Initialize(IPresenter sender, ShowPaneEventArgs e)
        {
            _parent = sender;
            _parent.OnChangingPane += _parent_OnChangingPane;

            // _proxy is set only when the first argument is a ServerManagement. A null e, null or
            // empty Args, or any other type leaves it null, which RefreshInformation shows as "Not
            // connected".
            if (e != null && e.Args != null && e.Args.Length != 0)
                if (e.Args[0] is ServerManagement)
                    _proxy = (ServerManagement)e.Args[0];
                else
                    _proxy = null;
            else
                _proxy = null;

            RefreshInformation();

            // Always reports success, whether or not a server was supplied.
            return true;
        }

        #endregion

        #region Private procedures

        /// <summary>
        /// Loads small icons for the module's task items
        /// </summary>
        private void LoadIcons()
        {
            myImages.Images.Add(Resources.icoTaskItem);
        }

        /// <summary>
        /// Refresh information form the remote server
        /// </summary>
        private void RefreshInformation()
        {
            // Cleared first so repeated refreshes do not duplicate rows; when not connected the
            // list stays empty.
            myList.Items.Clear();

            if (_proxy != null)
            {
                Caption = string.Format("{0}: Registered tasks", _proxy.Information.MachineName);

                foreach (TaskConfigurationItem csTask in _proxy.Configuration.Tasks.Items)
                {
                    ListViewItem lvItem;

                    // Image index 0 is the task icon loaded by LoadIcons.
                    lvItem = myList.Items.Add(csTask.Caption, 0);
                    // The Id in Tag is the key every menu handler casts back to int and passes to
                    // Remove, Verify, SetData or PlanTask.
                    lvItem.Tag = csTask.Id;
                    // Sub-items must follow the column order set in InitializeComponent: Assembly,
                    // Class, Used, Path.
                    lvItem.SubItems.Add(csTask.AssemblyName);
                    lvItem.SubItems.Add(csTask.ClassName);
                    // A bool's ToString gives "True" or "False", which is what the Used column
                    // shows.
                    lvItem.SubItems.Add(csTask.IsUsed.ToString());
                    lvItem.SubItems.Add(csTask.Path);
                }

                // Columns are resized only after all rows are added, so each one fits its widest
                // cell.
                myList.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                myList.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                myList.Columns[2].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                myList.Columns[3].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                myList.Columns[4].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
            else
                Caption = "Not connected";
        }

        #endregion

        #region Context menu methods

        private void mnuNew_Click(object sender, EventArgs e)
        {
            BrowseFileDialog frmBrowse;

            // The wait cursor covers building the browse dialog and loading the server data into
            // it, and is restored before the dialog is shown modally.
            this.Cursor = Cursors.WaitCursor;
            frmBrowse = new BrowseFileDialog();
            frmBrowse.SetData(_proxy);
            this.Cursor = Cursors.Default;

            if (frmBrowse.ShowDialog() == DialogResult.OK)
            {
                // ClassName is passed as both the first and fourth arguments; the returned item
                // supplies the Id for the edit dialog.
                TaskConfigurationItem csTask = _proxy.Configuration.Tasks.Add(frmBrowse.ClassName,
                                                                              frmBrowse.AssemblyName,
                                                                              frmBrowse.AssemblyPath,
                                                                              frmBrowse.ClassName);
                TaskDialog frmTask = new TaskDialog();

                frmTask.SetData(_proxy, csTask.Id);
                // The schedule dialog opens only if the new task's edit dialog was confirmed.
                if (frmTask.ShowDialog() == DialogResult.OK)
                {
                    ScheduleDialog frmSchedule = new ScheduleDialog();

                    frmSchedule.SetData(_proxy, csTask);
                    frmSchedule.ShowDialog();
                    frmSchedule.Dispose();
                }
                frmTask.Dispose();
                // Runs even if the edit dialog was cancelled, because the task was already added
                // to the collection.
                RefreshInformation();
            }
            frmBrowse.Dispose();
        }

        private void mnuDelete_Click(object sender, EventArgs e)
        {
            DialogResult eResult;

            if (myList.SelectedItems.Count != 0)
            {
                eResult = MessageBox.Show(
                    string.Format("Do you want to remove the task '{0}' even if it is scheduled?", myList.SelectedItems[0].SubItems[0].Text),
                    Application.ProductName,
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Question);

                switch (eResult)
                {
                    case DialogResult.Cancel: 
                        break;
                    case DialogResult.Yes:
                        // The Tag is read before RefreshInformation clears the list. Yes passes
                        // true, matching the prompt's "even if it is scheduled"; No passes false.
                        _proxy.Configuration.Tasks.Remove((int)myList.SelectedItems[0].Tag, true);                        
                        RefreshInformation();

                        // The refresh leaves nothing selected, so the first remaining row is
                        // reselected when any exist.
                        if ( myList.Items.Count != 0 )
                            myList.Items[0].Selected= true;

                        break;
                    case DialogResult.No:
                        _proxy.Configuration.Tasks.Remove((int)myList.SelectedItems[0].Tag, false);
                        RefreshInformation();
                        break;
                    default:
                        // Only reachable if the message box returns something other than Yes, No
                        // or Cancel.
                        throw new Exception("Unknown Dialog Result");
                }
            }
        }

        /// <summary>
        /// Also handles a double-click on the list. The list is rebuilt only when the dialog
        /// returns OK.
        /// </summary>
        private void mnuEdit_Click(object sender, EventArgs e)
        {
            if (myList.SelectedItems.Count != 0)
            {
                TaskDialog frmTask = new TaskDialog();
                
                frmTask.SetData(_proxy, (int)myList.SelectedItems[0].Tag);
                if (frmTask.ShowDialog() == DialogResult.OK) 
                { 
                    RefreshInformation();
                }
                frmTask.Dispose();
            }
        }

        private void mnuVerify_Click(object sender, EventArgs e)
        {
            if (myList.SelectedItems.Count != 0)
            {
                _proxy.Configuration.Tasks.Verify((int)myList.SelectedItems[0].Tag);
                // Opens the edit dialog for the same row; the selection is still intact because
                // nothing in between refreshes the list.
                mnuEdit_Click(sender, e);
            }
        }

        private void myPopup_Opening(object sender, CancelEventArgs e)
        {
            // Only Delete and Verify are toggled; Edit and Run stay enabled and check the
            // selection themselves.
            bool blnEnable = (myList.SelectedItems.Count != 0);

            mnuDelete.Enabled = blnEnable;
            mnuVerify.Enabled = blnEnable;
        }

        private void mnuRun_Click(object sender, EventArgs e)
        {
            if (myList.SelectedItems.Count != 0)
            {
                // Hands the selected task's Id to the server scheduler; the list is not refreshed
                // afterwards.
                _proxy.Scheduler.PlanTask((int)myList.SelectedItems[0].Tag);
            }
        }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            // components owns the context menu and the image list.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The final SetChildIndex calls put myList at index 0 and myCaption behind it, so myList
        /// is laid out last and its Fill docking takes only the space the other docked controls
        /// leave.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.myList = new ListView();
            this.colCaption = new ColumnHeader();
            this.colAssembly = new ColumnHeader();
            this.colClass = new ColumnHeader();
            this.colUsed = new ColumnHeader();
            this.colPath = new ColumnHeader();
            this.myPopup = new ContextMenuStrip(this.components);
            this.mnuNew = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.mnuEdit = new ToolStripMenuItem();
            this.mnuDelete = new ToolStripMenuItem();
            this.mnuVerify = new ToolStripMenuItem();
            this.toolStripMenuItem2 = new ToolStripSeparator();
            this.mnuRun = new ToolStripMenuItem();
            this.myImages = new ImageList(this.components);
            this.myPopup.SuspendLayout();
            this.SuspendLayout();
            // 
            // myCaption
            // 
            this.myCaption.Size = new Size(400, 23);
            this.myCaption.Text = "Registered Tasks";
            // 
            // myList
            // 
            this.myList.Columns.AddRange(new ColumnHeader[] {
                this.colCaption,
                this.colAssembly,
                this.colClass,
                this.colUsed,
                this.colPath});
            this.myList.ContextMenuStrip = this.myPopup;
            this.myList.Dock = DockStyle.Fill;
            this.myList.FullRowSelect = true;
            this.myList.Location = new Point(0, 23);
            this.myList.Name = "myList";
            this.myList.Size = new Size(400, 277);
            this.myList.SmallImageList = this.myImages;
            this.myList.TabIndex = 2;
            this.myList.UseCompatibleStateImageBehavior = false;
            this.myList.View = View.Details;
            this.myList.DoubleClick += new EventHandler(this.mnuEdit_Click);
            // 
            // colCaption
            // 
            this.colCaption.Text = "Caption";
            this.colCaption.Width = 200;
            // 
            // colAssembly
            // 
            this.colAssembly.Text = "Assembly";
            // 
            // colClass
            // 
            this.colClass.Text = "Class";
            // 
            // colUsed
            // 
            this.colUsed.Text = "Used";
            // 
            // colPath
            // 
            this.colPath.Text = "Path";
            // 
            // mnuNew
            // 
            this.mnuNew.Name = "mnuNew";
            this.mnuNew.ShortcutKeys = Keys.Alt | Keys.N;
            this.mnuNew.Size = new Size(145, 22);
            this.mnuNew.Text = "&New";
            this.mnuNew.Click += new EventHandler(this.mnuNew_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new Size(142, 6);
            // 
            // mnuEdit
            // 
            this.mnuEdit.Name = "mnuEdit";
            this.mnuEdit.ShortcutKeys = Keys.Alt | Keys.E;
            this.mnuEdit.Size = new Size(145, 22);
            this.mnuEdit.Text = "&Edit";
            this.mnuEdit.Click += new EventHandler(this.mnuEdit_Click);
            // 
            // mnuDelete
            // 
            this.mnuDelete.Name = "mnuDelete";
            this.mnuDelete.ShortcutKeys = Keys.Alt | Keys.D;
            this.mnuDelete.Size = new Size(145, 22);
            this.mnuDelete.Text = "&Delete";
            this.mnuDelete.Click += new EventHandler(this.mnuDelete_Click);
            // 
            // mnuVerify
            // 
            this.mnuVerify.Name = "mnuVerify";
            this.mnuVerify.ShortcutKeys = Keys.Alt | Keys.V;
            this.mnuVerify.Size = new Size(145, 22);
            this.mnuVerify.Text = "&Verify";
            this.mnuVerify.Click += new EventHandler(this.mnuVerify_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new Size(142, 6);
            // 
            // mnuRun
            // 
            this.mnuRun.Name = "mnuRun";
            this.mnuRun.ShortcutKeys = Keys.Alt | Keys.F5;
            this.mnuRun.Size = new Size(145, 22);
            this.mnuRun.Text = "&Run";
            this.mnuRun.Click += new EventHandler(this.mnuRun_Click);
            // 
            // myPopup
            // 
            this.myPopup.Items.AddRange(new ToolStripItem[] {
                this.mnuNew,
                this.toolStripMenuItem1,
                this.mnuEdit,
                this.mnuDelete,
                this.mnuVerify,
                this.toolStripMenuItem2,
                this.mnuRun});
            this.myPopup.Name = "myPopup";
            this.myPopup.Size = new Size(146, 126);
            this.myPopup.Opening += new CancelEventHandler(this.myPopup_Opening);
            // 
            // myImages
            // 
            this.myImages.ColorDepth = ColorDepth.Depth32Bit;
            this.myImages.ImageSize = new Size(16, 16);
            this.myImages.TransparentColor = Color.Transparent;
            // 
            // PaneTasks
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.Caption = "Registered Tasks";
            this.Controls.Add(this.myList);
            this.Name = "PaneTasks";
            this.Size = new Size(400, 300);
            this.Controls.SetChildIndex(this.myCaption, 0);
            this.Controls.SetChildIndex(this.myList, 0);
            this.myPopup.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
