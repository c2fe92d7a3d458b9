/*
 * Shows one server's activity in a pane: running, waiting and shutdown-waiting task counts as
 * progress bars with "n/max" labels, the planned day, the next task time and a list of running
 * tasks. Initialize takes the ServerManagement proxy from its first argument, hands it to the CPU
 * monitor, loads the refresh icon and calls RefreshServerInformation. That method subscribes to
 * the service's notify, start and stop events, and falls back to a one-second polling timer if
 * subscribing throws. Each event or tick calls RefreshInformation, while the running-task list is
 * reloaded only from the Refresh and Kill menu items. Terminate unsubscribes the same three
 * handlers before the base cleanup.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Autorun.Client.Controls;

namespace Autorun
{
    public partial class ServerDashboard : PaneBase
    {
        #region Fields
        /// <summary>
        /// Key under which LoadIcons stores the refresh image and under which Initialize looks it
        /// up again, so both uses must share this constant.
        /// </summary>
        private const string ICO_REFRESH  = "icoRefresh";
        #endregion

        public ServerDashboard()
        {
            InitializeComponent();
        }

        #region BaseClass Members
        public override bool Initialize(IPresenter sender, ShowPaneEventArgs e)
        {
            // Initialize the object caller
            _parent = sender;

            // Initialize the contained object
            if (e != null && e.Args != null && e.Args.Length > 0)
            {
                // No arguments, or a first argument that is not a ServerManagement, leaves _proxy
                // null; RefreshServerInformation then only sets the caption to "Not connected",
                // and the refresh methods return at once.
                if (e.Args[0] is ServerManagement)
                    _proxy = (ServerManagement)e.Args[0];
                else
                    _proxy = null;
            }
            else
                _proxy = null;

            // Initialize the CPU monitor
            processorMonitor1.SetData(_proxy);

            // Load the icons
            LoadIcons();
            // Must follow LoadIcons, because the image is fetched by key from the list that call
            // fills.
            mnuRefresh.Image = myImages.Images[ICO_REFRESH];

            // Refresh the server information
            RefreshServerInformation();

            // Return the result
            return true;
        }

        public override void Terminate()
        {
            if (_proxy != null)
            {
                // Remove all the events from the server
                try
                {
                    // Removing a new delegate instance works because delegate equality compares
                    // target and method, so this detaches the handler added in
                    // RefreshServerInformation; exceptions are swallowed so base.Terminate still
                    // runs.
                    _proxy.Service.OnNotify -= new NotifyEventHandler(Service_OnNotify);
                    _proxy.Service.OnStart -= new StartEventHandler(Service_OnStart);
                    _proxy.Service.OnStop -= new StopEventHandler(Service_OnStop);
                }
                catch (Exception)
                { }
            }

            // Call the base object
            base.Terminate();
        }
        #endregion

        #region Event handlers
        private void LoadIcons()
        {
            // Add the icons
            myImages.Images.Clear();
            // Clearing first keeps a second Initialize call from adding the same key twice.
            myImages.Images.Add(ICO_REFRESH, Properties.Resources.icoRefresh);
        }

        /// <summary>
        /// All three server events lead to the same activity refresh; none of them reloads the task
        /// list.
        /// </summary>
        private void Service_OnNotify(object sender, NotifyEventArgs e)
        {
            RefreshInformation();
        }

        private void Service_OnStop(object sender, StopEventArgs e)
        {
            RefreshInformation();
        }

        private void Service_OnStart(object sender, StartEventArgs e)
        {
            RefreshInformation();
        }
        #endregion

        #region Functions
        /// <summary>
        /// Loads the complete information into the dashboard.
        /// </summary>
        private void RefreshServerInformation()
        {
            // With no proxy only the caption changes; events, timer and the running maximum are
            // left untouched.
            if (_proxy == null)
            {
                Caption = "Not connected";
                return;
            }
            else
                Caption = string.Format("{0}: Information summary", _proxy.Information.MachineName);

            // Register for server events
            try
            {
                _proxy.Service.OnNotify += new NotifyEventHandler(Service_OnNotify);
                _proxy.Service.OnStart += new StartEventHandler(Service_OnStart);
                _proxy.Service.OnStop += new StopEventHandler(Service_OnStop);

                // When all subscriptions succeed the server pushes updates and the timer stays
                // off; if any throws, the timer polls RefreshInformation every 1000 ms instead.
                myTimer.Enabled = false;
            }
            catch (Exception)
            {
                myTimer.Enabled = true;
            }

            // Refresh the running tasks information
            pbRunning.Maximum = _proxy.Configuration.ThreadPoolSize;

            // Refresh the information
            RefreshInformation();
        }

        /// <summary>
        /// Refreshes the activity information.
        /// </summary>
        private void RefreshInformation()
        {
            if (_proxy == null)
                return;

            // Refresh the running tasks
            pbRunning.Value = _proxy.Service.RunningTaskCount;
            // For example, 3 running tasks with a thread pool size of 8 show "3/8".
            lblRunningCount.Text = string.Format("{0}/{1}", pbRunning.Value, pbRunning.Maximum);

            // Check if the day has changed in the scheduler
            if (lblDay.Text != _proxy.Scheduler.LastPlannedDay.ToString())
            {
                // In this branch the day box is updated and the waiting and shutdown bars get the
                // scheduler's maxima; each value is first lowered to its new maximum so it stays
                // in range, e.g. a value of 12 with a new maximum of 10 becomes 10.
                txtDay.Text = _proxy.Scheduler.LastPlannedDay.ToString();

                // Refresh and fix the maximum task ranges
                if (pbWaiting.Value > _proxy.Scheduler.WaitingTasksCountMax)
                    pbWaiting.Value = _proxy.Scheduler.WaitingTasksCountMax;
                pbWaiting.Maximum = _proxy.Scheduler.WaitingTasksCountMax;

                if (pbShutdown.Value > _proxy.Scheduler.WaitingTasksOnShutdownCountMax)
                    pbShutdown.Value = _proxy.Scheduler.WaitingTasksOnShutdownCountMax;
                pbShutdown.Maximum = _proxy.Scheduler.WaitingTasksOnShutdownCountMax;
            }

            // Refresh the waiting and shutdown waiting tasks
            try
            {
                // A ProgressBar throws ArgumentOutOfRangeException for a value outside Minimum to
                // Maximum; that is caught here, so the bar keeps its old value and the label
                // reports it.
                if (pbWaiting.Value != _proxy.Scheduler.WaitingTasksCount)
                    pbWaiting.Value = _proxy.Scheduler.WaitingTasksCount;
            }
            catch (Exception) { }
            lblWaitingCount.Text = string.Format("{0}/{1}", pbWaiting.Value, pbWaiting.Maximum);

            pbShutdown.Value = _proxy.Scheduler.WaitingTasksOnShutdownCount;
            lblShutdownCount.Text = string.Format("{0}/{1}", pbShutdown.Value, pbShutdown.Maximum);

            // Show the next task
            txtTask.Text = _proxy.Scheduler.NextTask.ToString("HH:mm");

            // Keep the monitor updated
            Refresh();
        }

        /// <summary>
        /// Refreshes the task information.
        /// </summary>
        private void RefreshTaskList()
        {
            if (_proxy == null)
                return;

            // The list is cleared and rebuilt under a lock on this pane.
            lock (this)
            {
                // Get the task list from the server
                var list = _proxy.Service.RunningTasks;

                // Clear the listview
                myTasks.Items.Clear();

                // Fill the list view
                foreach (var task in list)
                {
                    // The caption is shown with image index 0, the task key goes into Tag so
                    // mnuKill_Click can name the task, and the start time fills the second column.
                    ListViewItem item = myTasks.Items.Add(task.Value.Caption, 0);
                    item.Tag = task.Key;
                    item.SubItems.Add(task.Value.StartedOn.ToString());
                }
                // Both columns are sized to their content after every rebuild.
                myTasks.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                myTasks.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
        }

        private void mnuRefresh_Click(object sender, System.EventArgs e)
        {
            // Refresh the information
            RefreshInformation();

            // Refresh the task list
            RefreshTaskList();
        }

        private void myTimer_Tick(object sender, System.EventArgs e)
        {
            RefreshInformation();
        }

        private void myPopup_Opening(object sender, CancelEventArgs e)
        {
            // Kill is offered only while a running-task row is selected.
            if (myTasks.SelectedItems.Count > 0)
                mnuKill.Enabled = true;
            else
                mnuKill.Enabled = false;
        }

        private void mnuKill_Click(object sender, System.EventArgs e)
        {
            if (myTasks.SelectedItems.Count > 0)
            {
                if (MessageBox.Show("Do you really want to kill this task?", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // The key comes from the Tag set in RefreshTaskList; the list below is
                    // reloaded whether or not the user confirmed.
                    string key = myTasks.SelectedItems[0].Tag.ToString();

                    _proxy.Service.KillTask(key);
                }
            }

            // Refresh the information
            RefreshTaskList();
        }
        #endregion
    }
}
