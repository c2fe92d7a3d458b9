namespace Autorun
{
    partial class ServerDashboard
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.myPopup = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuKill = new System.Windows.Forms.ToolStripMenuItem();
            this.myImages = new System.Windows.Forms.ImageList(this.components);
            this.processorMonitor1 = new Autorun.Client.Controls.ProcessorMonitor();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtTask = new System.Windows.Forms.TextBox();
            this.lblTask = new System.Windows.Forms.Label();
            this.txtDay = new System.Windows.Forms.TextBox();
            this.lblShutdownCount = new System.Windows.Forms.Label();
            this.pbShutdown = new System.Windows.Forms.ProgressBar();
            this.lblWaitingCount = new System.Windows.Forms.Label();
            this.lblDay = new System.Windows.Forms.Label();
            this.lblRunningCount = new System.Windows.Forms.Label();
            this.lblRunningTitle = new System.Windows.Forms.Label();
            this.lblShutdownTitle = new System.Windows.Forms.Label();
            this.pbRunning = new System.Windows.Forms.ProgressBar();
            this.lblWaitingTitle = new System.Windows.Forms.Label();
            this.pbWaiting = new System.Windows.Forms.ProgressBar();
            this.myTimer = new System.Windows.Forms.Timer(this.components);
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.myTasks = new System.Windows.Forms.ListView();
            this.TaskName = new System.Windows.Forms.ColumnHeader();
            this.StartedOn = new System.Windows.Forms.ColumnHeader();
            this.myPopup.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // myCaption
            // 
            this.myCaption.Size = new System.Drawing.Size(640, 23);
            // 
            // myPopup
            // 
            this.myPopup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuRefresh,
            this.toolStripMenuItem1,
            this.mnuKill});
            this.myPopup.Name = "myPopup";
            this.myPopup.Size = new System.Drawing.Size(153, 76);
            this.myPopup.Opening += new System.ComponentModel.CancelEventHandler(this.myPopup_Opening);
            // 
            // mnuRefresh
            // 
            this.mnuRefresh.Name = "mnuRefresh";
            this.mnuRefresh.Size = new System.Drawing.Size(152, 22);
            this.mnuRefresh.Text = "Refresh";
            this.mnuRefresh.Click += new System.EventHandler(this.mnuRefresh_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(149, 6);
            // 
            // mnuKill
            // 
            this.mnuKill.Name = "mnuKill";
            this.mnuKill.Size = new System.Drawing.Size(152, 22);
            this.mnuKill.Text = "Kill this task";
            this.mnuKill.Click += new System.EventHandler(this.mnuKill_Click);
            // 
            // myImages
            // 
            this.myImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.myImages.ImageSize = new System.Drawing.Size(16, 16);
            this.myImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // processorMonitor1
            // 
            this.processorMonitor1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.processorMonitor1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.processorMonitor1.Location = new System.Drawing.Point(0, 356);
            this.processorMonitor1.MaximumSize = new System.Drawing.Size(2048, 124);
            this.processorMonitor1.MinimumSize = new System.Drawing.Size(588, 124);
            this.processorMonitor1.Name = "processorMonitor1";
            this.processorMonitor1.Size = new System.Drawing.Size(640, 124);
            this.processorMonitor1.TabIndex = 14;
            this.processorMonitor1.Text = "CPU Monitor";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtTask);
            this.groupBox1.Controls.Add(this.lblTask);
            this.groupBox1.Controls.Add(this.txtDay);
            this.groupBox1.Controls.Add(this.lblShutdownCount);
            this.groupBox1.Controls.Add(this.pbShutdown);
            this.groupBox1.Controls.Add(this.lblWaitingCount);
            this.groupBox1.Controls.Add(this.lblDay);
            this.groupBox1.Controls.Add(this.lblRunningCount);
            this.groupBox1.Controls.Add(this.lblRunningTitle);
            this.groupBox1.Controls.Add(this.lblShutdownTitle);
            this.groupBox1.Controls.Add(this.pbRunning);
            this.groupBox1.Controls.Add(this.lblWaitingTitle);
            this.groupBox1.Controls.Add(this.pbWaiting);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 23);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(640, 108);
            this.groupBox1.TabIndex = 16;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Activity information";
            // 
            // txtTask
            // 
            this.txtTask.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTask.Location = new System.Drawing.Point(566, 80);
            this.txtTask.Name = "txtTask";
            this.txtTask.ReadOnly = true;
            this.txtTask.Size = new System.Drawing.Size(68, 20);
            this.txtTask.TabIndex = 11;
            this.txtTask.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblTask
            // 
            this.lblTask.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTask.AutoSize = true;
            this.lblTask.Location = new System.Drawing.Point(563, 64);
            this.lblTask.Name = "lblTask";
            this.lblTask.Size = new System.Drawing.Size(55, 13);
            this.lblTask.TabIndex = 10;
            this.lblTask.Text = "Next task:";
            // 
            // txtDay
            // 
            this.txtDay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDay.Location = new System.Drawing.Point(566, 32);
            this.txtDay.Name = "txtDay";
            this.txtDay.ReadOnly = true;
            this.txtDay.Size = new System.Drawing.Size(68, 20);
            this.txtDay.TabIndex = 5;
            this.txtDay.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblShutdownCount
            // 
            this.lblShutdownCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblShutdownCount.Location = new System.Drawing.Point(475, 74);
            this.lblShutdownCount.Name = "lblShutdownCount";
            this.lblShutdownCount.Size = new System.Drawing.Size(82, 13);
            this.lblShutdownCount.TabIndex = 8;
            this.lblShutdownCount.Text = "0/0";
            this.lblShutdownCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // pbShutdown
            // 
            this.pbShutdown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbShutdown.Location = new System.Drawing.Point(9, 90);
            this.pbShutdown.Name = "pbShutdown";
            this.pbShutdown.Size = new System.Drawing.Size(551, 10);
            this.pbShutdown.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.pbShutdown.TabIndex = 9;
            // 
            // lblWaitingCount
            // 
            this.lblWaitingCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblWaitingCount.Location = new System.Drawing.Point(472, 45);
            this.lblWaitingCount.Name = "lblWaitingCount";
            this.lblWaitingCount.Size = new System.Drawing.Size(85, 13);
            this.lblWaitingCount.TabIndex = 6;
            this.lblWaitingCount.Text = "0/0";
            this.lblWaitingCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblDay
            // 
            this.lblDay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDay.AutoSize = true;
            this.lblDay.Location = new System.Drawing.Point(563, 16);
            this.lblDay.Name = "lblDay";
            this.lblDay.Size = new System.Drawing.Size(71, 13);
            this.lblDay.TabIndex = 4;
            this.lblDay.Text = "Planned Day:";
            // 
            // lblRunningCount
            // 
            this.lblRunningCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRunningCount.Location = new System.Drawing.Point(469, 16);
            this.lblRunningCount.Name = "lblRunningCount";
            this.lblRunningCount.Size = new System.Drawing.Size(88, 13);
            this.lblRunningCount.TabIndex = 4;
            this.lblRunningCount.Text = "0/0";
            this.lblRunningCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblRunningTitle
            // 
            this.lblRunningTitle.AutoSize = true;
            this.lblRunningTitle.Location = new System.Drawing.Point(6, 16);
            this.lblRunningTitle.Name = "lblRunningTitle";
            this.lblRunningTitle.Size = new System.Drawing.Size(79, 13);
            this.lblRunningTitle.TabIndex = 3;
            this.lblRunningTitle.Text = "Running Tasks";
            // 
            // lblShutdownTitle
            // 
            this.lblShutdownTitle.AutoSize = true;
            this.lblShutdownTitle.Location = new System.Drawing.Point(6, 74);
            this.lblShutdownTitle.Name = "lblShutdownTitle";
            this.lblShutdownTitle.Size = new System.Drawing.Size(141, 13);
            this.lblShutdownTitle.TabIndex = 7;
            this.lblShutdownTitle.Text = "Waiting Tasks for Shutdown";
            // 
            // pbRunning
            // 
            this.pbRunning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbRunning.Location = new System.Drawing.Point(9, 32);
            this.pbRunning.Name = "pbRunning";
            this.pbRunning.Size = new System.Drawing.Size(551, 10);
            this.pbRunning.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.pbRunning.TabIndex = 2;
            // 
            // lblWaitingTitle
            // 
            this.lblWaitingTitle.AutoSize = true;
            this.lblWaitingTitle.Location = new System.Drawing.Point(6, 45);
            this.lblWaitingTitle.Name = "lblWaitingTitle";
            this.lblWaitingTitle.Size = new System.Drawing.Size(75, 13);
            this.lblWaitingTitle.TabIndex = 5;
            this.lblWaitingTitle.Text = "Waiting Tasks";
            // 
            // pbWaiting
            // 
            this.pbWaiting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbWaiting.Location = new System.Drawing.Point(9, 61);
            this.pbWaiting.Name = "pbWaiting";
            this.pbWaiting.Size = new System.Drawing.Size(551, 10);
            this.pbWaiting.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.pbWaiting.TabIndex = 1;
            // 
            // myTimer
            // 
            this.myTimer.Interval = 1000;
            this.myTimer.Tick += new System.EventHandler(this.myTimer_Tick);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.myTasks);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(0, 131);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(640, 225);
            this.groupBox2.TabIndex = 17;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Running Tasks";
            // 
            // myTasks
            // 
            this.myTasks.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.TaskName,
            this.StartedOn});
            this.myTasks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myTasks.Location = new System.Drawing.Point(3, 16);
            this.myTasks.Name = "myTasks";
            this.myTasks.Size = new System.Drawing.Size(634, 206);
            this.myTasks.TabIndex = 0;
            this.myTasks.UseCompatibleStateImageBehavior = false;
            this.myTasks.View = System.Windows.Forms.View.Details;
            // 
            // TaskName
            // 
            this.TaskName.Text = "Task";
            this.TaskName.Width = 402;
            // 
            // StartedOn
            // 
            this.StartedOn.Text = "Start";
            // 
            // ServerDashboard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ContextMenuStrip = this.myPopup;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.processorMonitor1);
            this.Name = "ServerDashboard";
            this.Size = new System.Drawing.Size(640, 480);
            this.Controls.SetChildIndex(this.myCaption, 0);
            this.Controls.SetChildIndex(this.processorMonitor1, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.Controls.SetChildIndex(this.groupBox2, 0);
            this.myPopup.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ContextMenuStrip myPopup;
        private System.Windows.Forms.ToolStripMenuItem mnuRefresh;
        private System.Windows.Forms.ImageList myImages;
        private Client.Controls.ProcessorMonitor processorMonitor1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtTask;
        private System.Windows.Forms.Label lblTask;
        private System.Windows.Forms.TextBox txtDay;
        private System.Windows.Forms.Label lblShutdownCount;
        private System.Windows.Forms.ProgressBar pbShutdown;
        private System.Windows.Forms.Label lblWaitingCount;
        private System.Windows.Forms.Label lblDay;
        private System.Windows.Forms.Label lblRunningCount;
        private System.Windows.Forms.Label lblRunningTitle;
        private System.Windows.Forms.Label lblShutdownTitle;
        private System.Windows.Forms.ProgressBar pbRunning;
        private System.Windows.Forms.Label lblWaitingTitle;
        private System.Windows.Forms.ProgressBar pbWaiting;
        private System.Windows.Forms.Timer myTimer;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ListView myTasks;
        private System.Windows.Forms.ColumnHeader TaskName;
        private System.Windows.Forms.ColumnHeader StartedOn;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem mnuKill;
    }
}
