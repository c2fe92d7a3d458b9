namespace Autorun
{
    partial class PaneObjectExplorer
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
            this.myImages = new System.Windows.Forms.ImageList(this.components);
            this.myTree = new System.Windows.Forms.TreeView();
            this.myPopup = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.myPopup.SuspendLayout();
            this.SuspendLayout();
            // 
            // myCaption
            // 
            this.myCaption.Size = new System.Drawing.Size(200, 23);
            this.myCaption.Text = "Object Explorer";
            // 
            // myImages
            // 
            this.myImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.myImages.ImageSize = new System.Drawing.Size(16, 16);
            this.myImages.TransparentColor = System.Drawing.Color.Transparent;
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
            this.myTree.Size = new System.Drawing.Size(200, 277);
            this.myTree.TabIndex = 4;
            this.myTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.myTree_MouseDown);
            this.myTree.Click += new System.EventHandler(this.myTree_Click);
            // 
            // myPopup
            // 
            this.myPopup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuRefresh});
            this.myPopup.Name = "myPopup";
            this.myPopup.Size = new System.Drawing.Size(153, 48);
            // 
            // mnuRefresh
            // 
            this.mnuRefresh.Name = "mnuRefresh";
            this.mnuRefresh.Size = new System.Drawing.Size(152, 22);
            this.mnuRefresh.Text = "Refresh";
            this.mnuRefresh.Click += new System.EventHandler(this.mnuRefresh_Click);
            // 
            // PaneObjectExplorer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Caption = "Object Explorer";
            this.Controls.Add(this.myTree);
            this.Name = "PaneObjectExplorer";
            this.Size = new System.Drawing.Size(200, 300);
            this.Load += new System.EventHandler(this.PaneObjectExplorer_Load);
            this.Controls.SetChildIndex(this.myCaption, 0);
            this.Controls.SetChildIndex(this.myTree, 0);
            this.myPopup.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ImageList myImages;
        private System.Windows.Forms.TreeView myTree;
        private System.Windows.Forms.ContextMenuStrip myPopup;
        private System.Windows.Forms.ToolStripMenuItem mnuRefresh;
    }
}
