/*
 * Shows a server's configuration for editing. Initialize takes the proxy from the first pane
 * argument, uses the proxy's Information for the caption, and binds its Configuration object to
 * the property grid, so edits in the grid go straight to that object.
 */
#region References

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Autorun
{
    /// <summary>
    /// Pane showing the server's configuration in a property grid; the grid's edits go to the
    /// ConfigurationManagement setters, which save them to sysConfig.
    /// </summary>
    public class PaneServer : PaneBase
    {
        #region Designer fields

        private IContainer components;
        private PropertyGrid myProperties;

        #endregion

        #region Constructor

        public PaneServer()
        {
            InitializeComponent();
        }

        #endregion

        #region ModuleBase Members

        /// <summary>
        /// Takes the ServerManagement proxy from the first argument; without one the pane only
        /// shows "Not connected".
        /// </summary>
        public override bool Initialize(IPresenter sender, ShowPaneEventArgs e)
        {
            // The base call's result is ignored, and this pane decides its own result below.
            base.Initialize(sender, e);

            // No arguments, an empty array, or a first argument of another type all leave _proxy
            // null. Extra arguments are ignored.
            if (e != null && e.Args != null && e.Args.Length != 0 && e.Args[0] is ServerManagement)
                _proxy = (ServerManagement)e.Args[0];
            else
                _proxy = null;

            if (_proxy != null)
            {
                // A machine named "BUILD01" gives the caption "BUILD01: Configuration".
                // Information and Configuration are both read through the proxy when the pane
                // opens.
                Caption = string.Format("{0}: Configuration", _proxy.Information.MachineName);
                myProperties.SelectedObject = _proxy.Configuration;
            }
            else
                Caption = "Not connected";

            // Always true, so ShowPane keeps this pane even when it is not connected.
            return true;
        }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// After the two SetChildIndex calls the grid is at index 0 and the caption at index 1.
        /// WinForms docks from the highest index down, so the caption is laid out first and the
        /// Fill-docked grid takes the remaining space.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.myProperties = new PropertyGrid();
            this.SuspendLayout();
            // 
            // myCaption
            // 
            this.myCaption.Size = new Size(400, 23);
            this.myCaption.Text = "Configuration";
            // 
            // myProperties
            // 
            this.myProperties.Dock = DockStyle.Fill;
            this.myProperties.Location = new Point(0, 23);
            this.myProperties.Name = "myProperties";
            this.myProperties.Size = new Size(400, 277);
            this.myProperties.TabIndex = 2;
            // 
            // PaneServer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.Caption = "Configuration";
            this.Controls.Add(this.myProperties);
            this.Name = "PaneServer";
            this.Size = new Size(400, 300);
            this.Controls.SetChildIndex(this.myCaption, 0);
            this.Controls.SetChildIndex(this.myProperties, 0);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
