/*
 * Main window and presenter for the panes. The left side stacks the registered servers above the
 * object explorer, and the right side holds at most one pane at a time. Picking a server raises
 * OnConnectServer, and the handler builds a ServerManagement proxy, either the in-process
 * singleton or a remoting proxy, and hands it to the explorer. Panes call ShowPane to replace the
 * right-hand pane, and the subscribers of OnChangingPane can veto each change. On close the
 * current pane is terminated, and the built-in engine is stopped only if this window started it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Tcp;
using System.Windows.Forms;

namespace Autorun
{
    /// <summary>
    /// The manager window: the registered servers and the object explorer on the left, the pane
    /// they open on the right.
    /// </summary>
    public class MainForm : Form, IPresenter
    {
        #region Designer fields

        private IContainer components;
        private MenuStrip myMenu;
        private ToolStripMenuItem mnuFile;
        private ToolStripMenuItem mnuExit;
        private ToolStripMenuItem mnuHelp;
        private ToolStripMenuItem mnuAbout;
        private SplitContainer splitMain;
        private SplitContainer splitLeft;
        private PaneRegisteredServers myServers;
        private PaneObjectExplorer myExplorer;

        #endregion

        #region Fields

        /// <summary>
        /// The pane shown on the right-hand side.
        /// </summary>
        private PaneBase _currentPane;

        /// <summary>
        /// True once this window has started the built-in engine, which it stops when it closes.
        /// </summary>
        private bool _builtInStarted;

        #endregion

        #region Constructor

        public MainForm()
        {
            InitializeComponent();
            // Both left-hand panes get this window as their presenter, so they can call ShowPane.
            // They get no arguments. The explorer starts without a server until a connection sets
            // one.
            myServers.Initialize(this, null);
            myExplorer.Initialize(this, null);
            myExplorer.Proxy = null;
        }

        #endregion

        #region IPresenter Members

        /// <summary>
        /// All handlers receive the same args object, so a later handler can clear a Cancel that an
        /// earlier handler set. Only the final value counts.
        /// </summary>
        public event ChangePaneEventHandler OnChangingPane;

        /// <summary>
        /// Asks the panes first; unless one cancels, the current pane is terminated and a new
        /// pane of the given type takes its place once its Initialize returns true.
        /// </summary>
        public void ShowPane(Type paneType, ShowPaneEventArgs e)
        {
            ChangePaneEventArgs args = new ChangePaneEventArgs();

            if (OnChangingPane != null)
                OnChangingPane(this, args);
            if (args.Cancel)
                return;

            // The old pane is terminated while it is still on the form, and only then removed and
            // disposed. If the new pane's Initialize returns false, the right side stays empty,
            // because the old pane is already gone.
            if (_currentPane != null)
            {
                _currentPane.Terminate();
                splitMain.Panel2.Controls.Remove(_currentPane);
                _currentPane.Dispose();
                _currentPane = null;
            }

            // paneType must derive from PaneBase and have a public parameterless constructor.
            // Otherwise CreateInstance or the cast throws, and by then the old pane has already
            // been removed.
            PaneBase pane = (PaneBase)Activator.CreateInstance(paneType);
            pane.Dock = DockStyle.Fill;
            // Initialize runs before the pane is added to Panel2, so it sees the presenter and
            // arguments but not a parent yet.
            if (pane.Initialize(this, e))
            {
                splitMain.Panel2.Controls.Add(pane);
                _currentPane = pane;
            }
            else
                pane.Dispose();
        }

        #endregion

        #region Event handlers

        private void myServers_OnConnectServer(object sender, ConnectServerEventArgs e)
        {
            ServerManagement proxy;

            if (e.IsBuiltIn)
            {
                // The built-in server is this process's own engine, started on first use.
                proxy = ServerManagement.Instance;
                // Only a Stopped engine is started here. If the engine is already running,
                // _builtInStarted stays false and closing this window leaves the engine running.
                if (proxy.Service.Status == ServiceStatuses.Stopped)
                {
                    proxy.Service.Start();
                    _builtInStarted = true;
                }
            }
            else
            {
                // A registered server is reached through .NET Remoting on its channel.
                string scheme = e.Channel.ToLower();
                // A client channel is registered once per scheme, and later connections with the
                // same scheme reuse it. The scheme is lowercased, so "HTTP" and "http" match. Any
                // value other than "http" gets a TCP client channel.
                if (ChannelServices.GetChannel(scheme) == null)
                    ChannelServices.RegisterChannel(scheme == "http" ? (IChannel)new HttpClientChannel() : new TcpClientChannel(), false);
                proxy = (ServerManagement)Activator.GetObject(typeof(ServerManagement),
                    string.Format("{0}://{1}:{2}/{3}", scheme, e.Host, e.Port, EngineService.ObjectUri));
            }

            // The explorer gets a proxy of the same type in both cases, so the panes it opens
            // treat local and remote servers alike.
            myExplorer.Proxy = proxy;
        }

        private void mnuAbout_Click(object sender, EventArgs e)
        {
            using (AboutDialog dlg = new AboutDialog())
                dlg.ShowDialog(this);
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The pane is terminated but not disposed here. It is still a child control, so it is
        /// disposed with the form.
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_currentPane != null)
                _currentPane.Terminate();

            // The engine's thread would keep the process alive.
            if (_builtInStarted)
                ServiceManagement.Instance.Stop();
        }

        #endregion

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Panel2 of splitMain is left empty here, because ShowPane fills it at run time.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.myMenu = new MenuStrip();
            this.mnuFile = new ToolStripMenuItem();
            this.mnuExit = new ToolStripMenuItem();
            this.mnuHelp = new ToolStripMenuItem();
            this.mnuAbout = new ToolStripMenuItem();
            this.splitMain = new SplitContainer();
            this.splitLeft = new SplitContainer();
            this.myServers = new PaneRegisteredServers();
            this.myExplorer = new PaneObjectExplorer();
            this.myMenu.SuspendLayout();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.SuspendLayout();
            this.splitLeft.Panel1.SuspendLayout();
            this.splitLeft.Panel2.SuspendLayout();
            this.splitLeft.SuspendLayout();
            this.SuspendLayout();
            // 
            // myMenu
            // 
            this.myMenu.Items.AddRange(new ToolStripItem[] {
                this.mnuFile,
                this.mnuHelp});
            this.myMenu.Location = new Point(0, 0);
            this.myMenu.Name = "myMenu";
            this.myMenu.Size = new Size(900, 24);
            this.myMenu.TabIndex = 0;
            // 
            // mnuFile
            // 
            this.mnuFile.DropDownItems.AddRange(new ToolStripItem[] {
                this.mnuExit});
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Text = "&File";
            // 
            // mnuExit
            // 
            this.mnuExit.Name = "mnuExit";
            this.mnuExit.Text = "E&xit";
            this.mnuExit.Click += new EventHandler(this.mnuExit_Click);
            // 
            // mnuHelp
            // 
            this.mnuHelp.DropDownItems.AddRange(new ToolStripItem[] {
                this.mnuAbout});
            this.mnuHelp.Name = "mnuHelp";
            this.mnuHelp.Text = "&Help";
            // 
            // mnuAbout
            // 
            this.mnuAbout.Name = "mnuAbout";
            this.mnuAbout.Text = "&About Autorun...";
            this.mnuAbout.Click += new EventHandler(this.mnuAbout_Click);
            // 
            // splitMain
            // 
            this.splitMain.Dock = DockStyle.Fill;
            this.splitMain.Location = new Point(0, 24);
            this.splitMain.Name = "splitMain";
            this.splitMain.Panel1.Controls.Add(this.splitLeft);
            this.splitMain.Size = new Size(900, 576);
            this.splitMain.SplitterDistance = 220;
            this.splitMain.TabIndex = 1;
            // 
            // splitLeft
            // 
            this.splitLeft.Dock = DockStyle.Fill;
            this.splitLeft.Location = new Point(0, 0);
            this.splitLeft.Name = "splitLeft";
            this.splitLeft.Orientation = Orientation.Horizontal;
            this.splitLeft.Panel1.Controls.Add(this.myServers);
            this.splitLeft.Panel2.Controls.Add(this.myExplorer);
            this.splitLeft.Size = new Size(220, 576);
            this.splitLeft.SplitterDistance = 200;
            this.splitLeft.TabIndex = 0;
            // 
            // myServers
            // 
            this.myServers.Dock = DockStyle.Fill;
            this.myServers.Name = "myServers";
            this.myServers.TabIndex = 0;
            this.myServers.OnConnectServer += new ConnectServerEventHandler(this.myServers_OnConnectServer);
            // 
            // myExplorer
            // 
            this.myExplorer.Dock = DockStyle.Fill;
            this.myExplorer.Name = "myExplorer";
            this.myExplorer.TabIndex = 0;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(900, 600);
            this.Controls.Add(this.splitMain);
            this.Controls.Add(this.myMenu);
            this.MainMenuStrip = this.myMenu;
            this.Name = "MainForm";
            this.Text = "Autorun";
            this.FormClosed += new FormClosedEventHandler(this.MainForm_FormClosed);
            this.myMenu.ResumeLayout(false);
            this.myMenu.PerformLayout();
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.ResumeLayout(false);
            this.splitLeft.Panel1.ResumeLayout(false);
            this.splitLeft.Panel2.ResumeLayout(false);
            this.splitLeft.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
