/*
 * A WinForms pane lists the scheduled tasks of one server connection and lets the user add, edit
 * and delete them from a context menu or by double-clicking a row. Initialize stores the
 * presenter, takes the ServerManagement proxy from the show arguments and fills the list.
 * RefreshInformation rebuilds every row from the proxy's scheduler items. The menu handlers change
 * schedules through ScheduleDialog or the scheduler itself, then call RefreshInformation again so
 * the list matches the server.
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
    /// <summary>
    /// Pane listing the server's schedules, grouped by ScheduleTypes. Row Tags hold schedule Ids as
    /// int, which Edit and Delete cast back.
    /// </summary>
    public class PaneSchedules : PaneBase
    {
        #region Designer fields

        /// <summary>
        /// Owns the context menu, which is created with this container, so Dispose releases it
        /// along with the pane.
        /// </summary>
        private IContainer components;
        private ListView myList;
        private ColumnHeader tskName;
        private ContextMenuStrip myPopup;
        private ToolStripMenuItem mnuNew;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem mnuEdit;
        private ToolStripMenuItem mnuDelete;
        private ColumnHeader schStart;
        private ColumnHeader schTo;
        private ColumnHeader schRepeat;

        #endregion

        #region Constructor

        /// <summary>
        /// Only the controls are built here; the list stays empty until Initialize supplies a
        /// proxy.
        /// </summary>
        public PaneSchedules()
        {
            InitializeComponent();
        }

        #endregion

        #region ModuleBase members

        /// <summary>
        /// Implements module's initialization code
        /// </summary>
        /// <param name="sender">Parent object, must be an IPresenter type</param>
        /// <param name="e">Show configuration</param>
        public override bool Initialize(IPresenter sender, ShowPaneEventArgs e)
        {
            _parent = sender;
            // The presenter and its pane-change subscription are set before any data is read, so
            // they are in place even when no proxy is found.
            _parent.OnChangingPane += _parent_OnChangingPane;

            // If there are no arguments, or the first one is not a ServerManagement, _proxy is
            // null and the pane shows "Not connected".
            if ((e != null) && (e.Args != null) && (e.Args.Length != 0))
            {
                if (e.Args[0] is ServerManagement)
                {
                    _proxy = (ServerManagement)e.Args[0];
                }
                else
                {
                    _proxy = null;
                }
            }
            else
            {
                _proxy = null;
            }

            // The list is filled before returning; every path that gets this far returns true.
            RefreshInformation();
            return true;
        }

        #endregion

        #region Private procedures

        /// <summary>
        /// Refresh information form the remote server
        /// </summary>
        private void RefreshInformation()
        {
            // Clearing first means a refresh never duplicates rows, and a disconnected pane shows
            // an empty list.
            myList.Items.Clear();

            if (_proxy != null)
            {
                // For a machine named SRV1, the caption reads "SRV1: List of schedules".
                Caption = String.Format("{0}: List of schedules", _proxy.Information.MachineName);
                foreach (ScheduleItem csSchedule in _proxy.Scheduler.Items)
                {
                    // The schedule caption becomes the first column's text; the three SubItems
                    // added below fill From, To and Repeat in column order.
                    var lvItem = myList.Items.Add(csSchedule.Caption, 0);

                    lvItem.Tag = csSchedule.Id;
                    // Group indices follow the AddRange order in InitializeComponent: Inactive 0,
                    // Startup 1, Shutdown 2, Daily 3, Weekly 4, Monthly 5. Reordering the groups
                    // there puts schedules under the wrong header. Any other ScheduleTypes value
                    // throws and stops the refresh partway.
                    switch (csSchedule.Types)
                    {
                        case ScheduleTypes.Inactive:
                            lvItem.Group = myList.Groups[0];
                            break;
                        case ScheduleTypes.Startup:
                            lvItem.Group = myList.Groups[1];
                            break;
                        case ScheduleTypes.Shutdown:
                            lvItem.Group = myList.Groups[2];
                            break;
                        case ScheduleTypes.Daily:
                            lvItem.Group = myList.Groups[3];
                            break;
                        case ScheduleTypes.Weekly:
                            lvItem.Group = myList.Groups[4];
                            break;
                        case ScheduleTypes.Monthly:
                            lvItem.Group = myList.Groups[5];
                            break;
                        default:
                            throw new Exception();
                    }
                    // The '/' in this format is the current culture's date separator, not a
                    // literal slash.
                    lvItem.SubItems.Add(csSchedule.StartDateTime.ToString("dd/MM/yyyy"));
                    // A finish date of DateTime.MaxValue is shown as "-" instead of a date.
                    lvItem.SubItems.Add(csSchedule.FinishDate.Equals(DateTime.MaxValue)
                        ? "-"
                        : csSchedule.FinishDate.ToString("dd/MM/yyyy"));
                    // RepeatEvery is shown as its plain ToString text in the Repeat column.
                    lvItem.SubItems.Add(csSchedule.RepeatEvery.ToString());
                }
                // Only the first three columns are fitted to content. Repeat keeps its designer
                // width.
                myList.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                myList.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                myList.Columns[2].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
            else
            {
                // The list was already cleared above, so only the caption signals the missing
                // connection.
                Caption = "Not connected";
            }
        }

        #endregion

        #region Context menu methods

        private void mnuNew_Click(object sender, EventArgs e)
        {
            ScheduleDialog frmSchedule;

            // The wait cursor covers building and loading the dialog. It is restored before the
            // dialog is shown modally.
            Cursor = Cursors.WaitCursor;
            frmSchedule = new ScheduleDialog();
            // Passes 0 where Edit passes the selected schedule's Id.
            frmSchedule.SetData(_proxy, 0);
            Cursor = Cursors.Default;
            // The list is rebuilt only when the dialog reports OK; a cancelled dialog leaves the
            // rows as they were.
            if (frmSchedule.ShowDialog() == DialogResult.OK)
            {
                RefreshInformation();
            }
            // A form shown with ShowDialog is not disposed when it closes, so it is released here
            // explicitly.
            frmSchedule.Dispose();
        }

        private void mnuDelete_Click(object sender, EventArgs e)
        {
            // With nothing selected there is nothing to confirm or delete.
            if (myList.SelectedItems.Count == 0)
                return;

            // SubItems[0] is the caption column, so a schedule named Backup is asked about as "Do
            // you want to remove the schedule 'Backup'?".
            var eResult =
                MessageBox.Show(string.Format("Do you want to remove the schedule '{0}'?", myList.SelectedItems[0].SubItems[0].Text),
                                Application.ProductName,
                                MessageBoxButtons.YesNoCancel,
                                MessageBoxIcon.Question);

            // No and Cancel both keep the schedule. A YesNoCancel box yields only these three
            // results.
            switch (eResult)
            {
                case DialogResult.Cancel:
                case DialogResult.No:
                    break;
                case DialogResult.Yes:
                    // The Id comes from the row Tag, unboxed as int; the following refresh
                    // rebuilds the list, so no row is selected afterwards.
                    _proxy.Scheduler.Delete((int)myList.SelectedItems[0].Tag);
                    RefreshInformation();

                    break;
                default:
                    throw new Exception("Unknown Dialog Result");
            }
        }

        private void mnuEdit_Click(object sender, EventArgs e)
        {
            if (myList.SelectedItems.Count != 0)
            {
                ScheduleDialog frmSchedule;

                // Unlike New, no wait cursor is set while this dialog loads.
                frmSchedule = new ScheduleDialog();
                // Also wired to the list's double-click. The refresh runs only when the dialog
                // returns OK.
                frmSchedule.SetData(_proxy, (int)myList.SelectedItems[0].Tag);
                if (frmSchedule.ShowDialog() == DialogResult.OK)
                {
                    RefreshInformation();
                }
                frmSchedule.Dispose();
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Child controls are disposed by the base class through Controls; components covers the
        /// context menu, which is not a child control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The six groups are added in the order RefreshInformation indexes them, and the four
        /// columns in the order it adds SubItems. Changing either order here misplaces rows or
        /// values.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ListViewGroup listViewGroup1 = new ListViewGroup("Inactive schedules", HorizontalAlignment.Left);
            ListViewGroup listViewGroup2 = new ListViewGroup("Startup tasks", HorizontalAlignment.Left);
            ListViewGroup listViewGroup3 = new ListViewGroup("Shutdown tasks", HorizontalAlignment.Left);
            ListViewGroup listViewGroup4 = new ListViewGroup("Daily tasks", HorizontalAlignment.Left);
            ListViewGroup listViewGroup5 = new ListViewGroup("Weekly tasks", HorizontalAlignment.Left);
            ListViewGroup listViewGroup6 = new ListViewGroup("Monthly tasks", HorizontalAlignment.Left);
            this.myList = new ListView();
            this.tskName = new ColumnHeader();
            this.schStart = new ColumnHeader();
            this.schTo = new ColumnHeader();
            this.schRepeat = new ColumnHeader();
            this.myPopup = new ContextMenuStrip(this.components);
            this.mnuNew = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.mnuEdit = new ToolStripMenuItem();
            this.mnuDelete = new ToolStripMenuItem();
            this.myPopup.SuspendLayout();
            this.SuspendLayout();
            // 
            // myCaption
            // 
            this.myCaption.Size = new Size(400, 23);
            this.myCaption.Text = "List of Schedules";
            // 
            // myList
            // 
            this.myList.Columns.AddRange(new ColumnHeader[] {
                this.tskName,
                this.schStart,
                this.schTo,
                this.schRepeat});
            this.myList.ContextMenuStrip = this.myPopup;
            this.myList.Dock = DockStyle.Fill;
            this.myList.FullRowSelect = true;
            listViewGroup1.Header = "Inactive schedules";
            listViewGroup1.Name = "lvgInactive";
            listViewGroup2.Header = "Startup tasks";
            listViewGroup2.Name = "lvgStartup";
            listViewGroup3.Header = "Shutdown tasks";
            listViewGroup3.Name = "lvgShutdown";
            listViewGroup4.Header = "Daily tasks";
            listViewGroup4.Name = "lvgDaily";
            listViewGroup5.Header = "Weekly tasks";
            listViewGroup5.Name = "lvgWeekly";
            listViewGroup6.Header = "Monthly tasks";
            listViewGroup6.Name = "lvgMonthly";
            this.myList.Groups.AddRange(new ListViewGroup[] {
                listViewGroup1,
                listViewGroup2,
                listViewGroup3,
                listViewGroup4,
                listViewGroup5,
                listViewGroup6});
            this.myList.Location = new Point(0, 23);
            this.myList.Name = "myList";
            this.myList.Size = new Size(400, 277);
            this.myList.TabIndex = 3;
            this.myList.UseCompatibleStateImageBehavior = false;
            this.myList.View = View.Details;
            this.myList.DoubleClick += new EventHandler(this.mnuEdit_Click);
            // 
            // tskName
            // 
            this.tskName.Text = "Task";
            this.tskName.Width = 120;
            // 
            // schStart
            // 
            this.schStart.Text = "From";
            // 
            // schTo
            // 
            this.schTo.Text = "To";
            // 
            // schRepeat
            // 
            this.schRepeat.Text = "Repeat";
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
            // myPopup
            // 
            this.myPopup.Items.AddRange(new ToolStripItem[] {
                this.mnuNew,
                this.toolStripMenuItem1,
                this.mnuEdit,
                this.mnuDelete});
            this.myPopup.Name = "myPopup";
            this.myPopup.Size = new Size(146, 76);
            // 
            // PaneSchedules
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.Caption = "List of Schedules";
            this.Controls.Add(this.myList);
            this.Name = "PaneSchedules";
            this.Size = new Size(400, 300);
            this.Controls.SetChildIndex(this.myCaption, 0);
            this.Controls.SetChildIndex(this.myList, 0);
            this.myPopup.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
