namespace Autorun
{
    partial class PaneRegisteredServers
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            this.myTree = new System.Windows.Forms.TreeView();
            this.myPopup = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuUnregister = new System.Windows.Forms.ToolStripMenuItem();
            this.myImages = new System.Windows.Forms.ImageList(this.components);
            this.myPopup.SuspendLayout();
            this.SuspendLayout();
            // 
            // myCaption
            // 
            this.myCaption.Size = new System.Drawing.Size(200, 23);
            this.myCaption.Text = "Registered Servers";
            // 
            // myTree
            // 
            this.myTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.myTree.ContextMenuStrip = this.myPopup;
            this.myTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myTree.ImageIndex = 0;
            this.myTree.ImageList = this.myImages;
            this.myTree.Location = new System.Drawing.Point(0, 23);
            this.myTree.Name = "myTree";
            this.myTree.SelectedImageIndex = 0;
            this.myTree.Size = new System.Drawing.Size(200, 177);
            this.myTree.TabIndex = 3;
            this.myTree.DoubleClick += new System.EventHandler(this.myTree_DoubleClick);
            this.myTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.myTree_MouseDown);
            // 
            // mnuUnregister
            // 
            this.mnuUnregister.Name = "mnuUnregister";
            this.mnuUnregister.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.mnuUnregister.Size = new System.Drawing.Size(152, 22);
            this.mnuUnregister.Text = "Unregister";
            this.mnuUnregister.Click += new System.EventHandler(this.mnuUnregister_Click);
            // 
            // myPopup
            // 
            this.myPopup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuUnregister});
            this.myPopup.Name = "myPopup";
            this.myPopup.Size = new System.Drawing.Size(153, 26);
            this.myPopup.Opening += new System.ComponentModel.CancelEventHandler(this.myPopup_Opening);
            // 
            // myImages
            // 
            this.myImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.myImages.ImageSize = new System.Drawing.Size(16, 16);
            this.myImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // PaneRegisteredServers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Caption = "Registered Servers";
            this.Controls.Add(this.myTree);
            this.Name = "PaneRegisteredServers";
            this.Size = new System.Drawing.Size(200, 200);
            this.Load += new System.EventHandler(this.PaneRegisteredServers_Load);
            this.Controls.SetChildIndex(this.myCaption, 0);
            this.Controls.SetChildIndex(this.myTree, 0);
            this.myPopup.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TreeView myTree;
        private System.Windows.Forms.ImageList myImages;
        private System.Windows.Forms.ContextMenuStrip myPopup;
        private System.Windows.Forms.ToolStripMenuItem mnuUnregister;
    }
}
