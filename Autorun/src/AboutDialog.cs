/*
 * Shows a fixed-size about box, centred on its parent, whose only content is a background image
 * assigned from the project resources when the form loads. The image is set in the Load handler
 * wired up by InitializeComponent.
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
    public class AboutDialog : Form
    {
        #region Designer fields

        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
        /// </summary>
        private IContainer components;

        #endregion

        #region Constructor

        public AboutDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region Private procedures

        private void AboutDialog_Load(object sender, EventArgs e)
        {
            BackgroundImage = Resources.SplashScreen_2;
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

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AboutDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(320, 200);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About Autorun...";
            this.Load += new EventHandler(this.AboutDialog_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
