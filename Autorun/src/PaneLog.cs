/*
 * Shows the event log of a connected server in a details ListView, with one row per entry of the
 * proxy's log table. Initialize stores the ServerManagement proxy in _proxy and calls
 * RefreshInformation, which rebuilds the whole list from the proxy. Every menu action that changes
 * the log (clear all, clear a severity) or the view (group, ungroup) calls RefreshInformation
 * afterwards, so the rows match the log. Selecting a row highlights the rows that share its
 * Context # text. A double-click or View detail opens LogDialog for the log id kept in the row's
 * Tag.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Autorun
{
  /// <summary>
  /// Pane listing the service's event log. It can group entries by severity and highlight entries
  /// that share a context key.
  /// </summary>
  public class PaneLog : PaneBase
  {

    #region Class-level declarations
    /// <summary>
    /// These keys name the images in LoadIcons and are also the image keys passed to Items.Add, so
    /// the two uses must stay equal.
    /// </summary>
    private const string ICO_INFO = "Info";
    private const string ICO_WARNING = "Warning";
    private const string ICO_ERROR = "Error";
    private IContainer components;
    private ListView myList;
    private ColumnHeader logDateTime;
    private ColumnHeader fkschId;
    private ColumnHeader logKey;
    private ColumnHeader logSeverity;
    private ColumnHeader tskCaption;
    private ColumnHeader logMessage;
    private ColumnHeader logData;
    private ContextMenuStrip myPopup;
    private ToolStripMenuItem mnuRefresh;
    private ToolStripSeparator toolStripMenuItem1;
    private ToolStripMenuItem mnuClearAll;
    private ToolStripSeparator toolStripMenuItem2;
    private ToolStripMenuItem mnuGroup;
    private ToolStripMenuItem mnuUngroup;
    private ToolStripMenuItem mnuDetail;
    private ToolStripSeparator toolStripMenuItem3;
    private ToolStripMenuItem mnuClearVerbose;
    private ToolStripMenuItem mnuClearInformation;
    private ToolStripMenuItem mnuClearWarning;
    private ToolStripMenuItem mnuClearError;
    private ImageList myImages;
    #endregion

    #region Class initialization
    /// <summary>
    /// myPopup and myImages were created with components as their container, so disposing
    /// components disposes both.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Column order fixes the SubItems indexes the code reads, so the Context # column is
    /// SubItems[3]. Group names are looked up in RefreshInformation, and each clear-menu Tag is
    /// parsed in mnuClearLevel_Click.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new Container();
      ListViewGroup listViewGroup = new ListViewGroup("Error", HorizontalAlignment.Left);
      ListViewGroup listViewGroup2 = new ListViewGroup("Warning", HorizontalAlignment.Left);
      ListViewGroup listViewGroup3 = new ListViewGroup("Information", HorizontalAlignment.Left);
      ListViewGroup listViewGroup4 = new ListViewGroup("Verbose", HorizontalAlignment.Left);
      this.myList = new ListView();
      this.logDateTime = new ColumnHeader();
      this.tskCaption = new ColumnHeader();
      this.fkschId = new ColumnHeader();
      this.logKey = new ColumnHeader();
      this.logSeverity = new ColumnHeader();
      this.logMessage = new ColumnHeader();
      this.logData = new ColumnHeader();
      this.myPopup = new ContextMenuStrip(this.components);
      this.mnuDetail = new ToolStripMenuItem();
      this.toolStripMenuItem3 = new ToolStripSeparator();
      this.mnuRefresh = new ToolStripMenuItem();
      this.toolStripMenuItem2 = new ToolStripSeparator();
      this.mnuGroup = new ToolStripMenuItem();
      this.mnuUngroup = new ToolStripMenuItem();
      this.toolStripMenuItem1 = new ToolStripSeparator();
      this.mnuClearAll = new ToolStripMenuItem();
      this.mnuClearVerbose = new ToolStripMenuItem();
      this.mnuClearInformation = new ToolStripMenuItem();
      this.mnuClearWarning = new ToolStripMenuItem();
      this.mnuClearError = new ToolStripMenuItem();
      this.myImages = new ImageList(this.components);
      this.myPopup.SuspendLayout();
      base.SuspendLayout();
      this.myCaption.Size = new Size(400, 23);
      this.myList.Columns.AddRange(new ColumnHeader[]
			{
				this.logDateTime,
				this.tskCaption,
				this.fkschId,
				this.logKey,
				this.logSeverity,
				this.logMessage,
				this.logData
			});
      this.myList.Dock = DockStyle.Fill;
      this.myList.FullRowSelect = true;
      listViewGroup.Header = "Error";
      listViewGroup.Name = "grpError";
      listViewGroup2.Header = "Warning";
      listViewGroup2.Name = "grpWarning";
      listViewGroup3.Header = "Information";
      listViewGroup3.Name = "grpInformation";
      listViewGroup4.Header = "Verbose";
      listViewGroup4.Name = "grpVerbose";
      this.myList.Groups.AddRange(new ListViewGroup[]
			{
				listViewGroup,
				listViewGroup2,
				listViewGroup3,
				listViewGroup4
			});
      this.myList.Location = new Point(0, 23);
      this.myList.MultiSelect = false;
      this.myList.Name = "myList";
      this.myList.ShowGroups = false;
      this.myList.ShowItemToolTips = true;
      this.myList.Size = new Size(400, 277);
      this.myList.SmallImageList = this.myImages;
      this.myList.Sorting = SortOrder.Ascending;
      this.myList.TabIndex = 3;
      this.myList.UseCompatibleStateImageBehavior = false;
      this.myList.View = View.Details;
      this.myList.SelectedIndexChanged += new EventHandler(this.myList_SelectedIndexChanged);
      this.myList.DoubleClick += new EventHandler(this.myList_DoubleClick);
      this.logDateTime.Text = "Date/Time";
      this.tskCaption.Text = "Task";
      this.fkschId.Text = "Sch. #";
      this.logKey.Text = "Context #";
      this.logSeverity.Text = "Severity";
      this.logMessage.Text = "Message";
      this.logData.Text = "Data";
      this.myPopup.Items.AddRange(new ToolStripItem[]
			{
				this.mnuDetail,
				this.toolStripMenuItem3,
				this.mnuRefresh,
				this.toolStripMenuItem2,
				this.mnuGroup,
				this.mnuUngroup,
				this.toolStripMenuItem1,
				this.mnuClearAll,
				this.mnuClearVerbose,
				this.mnuClearInformation,
				this.mnuClearWarning,
				this.mnuClearError
			});
      this.myPopup.Name = "myPopup";
      this.myPopup.Size = new Size(210, 220);
      this.mnuDetail.Name = "mnuDetail";
      this.mnuDetail.Size = new Size(209, 22);
      this.mnuDetail.Text = "View detail";
      this.mnuDetail.Click += new EventHandler(this.mnuDetail_Click);
      this.toolStripMenuItem3.Name = "toolStripMenuItem3";
      this.toolStripMenuItem3.Size = new Size(206, 6);
      this.mnuRefresh.Name = "mnuRefresh";
      this.mnuRefresh.Size = new Size(209, 22);
      this.mnuRefresh.Text = "Refresh";
      this.mnuRefresh.Click += new EventHandler(this.mnuRefresh_Click);
      this.toolStripMenuItem2.Name = "toolStripMenuItem2";
      this.toolStripMenuItem2.Size = new Size(206, 6);
      this.mnuGroup.Name = "mnuGroup";
      this.mnuGroup.Size = new Size(209, 22);
      this.mnuGroup.Text = "Group";
      this.mnuGroup.Click += new EventHandler(this.mnuGroup_Click);
      this.mnuUngroup.Enabled = false;
      this.mnuUngroup.Name = "mnuUngroup";
      this.mnuUngroup.Size = new Size(209, 22);
      this.mnuUngroup.Text = "Ungroup";
      this.mnuUngroup.Click += new EventHandler(this.mnuUngroup_Click);
      this.toolStripMenuItem1.Name = "toolStripMenuItem1";
      this.toolStripMenuItem1.Size = new Size(206, 6);
      this.mnuClearAll.Name = "mnuClearAll";
      this.mnuClearAll.Size = new Size(209, 22);
      this.mnuClearAll.Text = "Clear All";
      this.mnuClearAll.Click += new EventHandler(this.mnuClearAll_Click);
      this.mnuClearVerbose.Name = "mnuClearVerbose";
      this.mnuClearVerbose.Size = new Size(209, 22);
      this.mnuClearVerbose.Tag = "0";
      this.mnuClearVerbose.Text = "Clear \"Verbose\" items";
      this.mnuClearVerbose.Click += new EventHandler(this.mnuClearLevel_Click);
      this.mnuClearInformation.Name = "mnuClearInformation";
      this.mnuClearInformation.Size = new Size(209, 22);
      this.mnuClearInformation.Tag = "1";
      this.mnuClearInformation.Text = "Clear \"Information\" items";
      this.mnuClearInformation.Click += new EventHandler(this.mnuClearLevel_Click);
      this.mnuClearWarning.Name = "mnuClearWarning";
      this.mnuClearWarning.Size = new Size(209, 22);
      this.mnuClearWarning.Tag = "2";
      this.mnuClearWarning.Text = "Clear \"Warning\" items";
      this.mnuClearWarning.Click += new EventHandler(this.mnuClearLevel_Click);
      this.mnuClearError.Name = "mnuClearError";
      this.mnuClearError.Size = new Size(209, 22);
      this.mnuClearError.Tag = "4";
      this.mnuClearError.Text = "Clear \"Error\" items";
      this.mnuClearError.Click += new EventHandler(this.mnuClearLevel_Click);
      this.myImages.ColorDepth = ColorDepth.Depth32Bit;
      this.myImages.ImageSize = new Size(16, 16);
      this.myImages.TransparentColor = Color.Transparent;
      base.AutoScaleDimensions = new SizeF(6f, 13f);
      base.ContextMenuStrip = this.myPopup;
      base.Controls.Add(this.myList);
      base.Name = "PaneLog";
      base.Size = new Size(400, 300);
      base.Controls.SetChildIndex(this.myCaption, 0);
      base.Controls.SetChildIndex(this.myList, 0);
      this.myPopup.ResumeLayout(false);
      base.ResumeLayout(false);
    }

    public PaneLog()
    {
      this.InitializeComponent();
      // Runs after InitializeComponent because it sets images on mnuRefresh and myImages, which
      // must exist first.
      LoadIcons();
    }
    #endregion

    #region Override base class functions
    /// <summary>
    /// The first argument must be a ServerManagement. Otherwise the pane shows "Not connected".
    /// This method returns true in every case.
    /// </summary>
    public override bool Initialize(IPresenter sender, ShowPaneEventArgs e)
    {
      // If the first argument is missing or is not a ServerManagement, _proxy is set to null and
      // the refresh shows "Not connected".
      _parent = sender;

      if ((e != null) && (e.Args != null) && (e.Args.Length > 0))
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

      // Now, let's try to refresh the information
      RefreshInformation();
      return true;
    }
    #endregion

    #region Private methods
    /// <summary>
    /// The images are cleared first, so a repeated call still leaves exactly three keyed images.
    /// </summary>
    private void LoadIcons()
    {
      mnuRefresh.Image = Autorun.Properties.Resources.icoRefresh.ToBitmap();
      myImages.Images.Clear();
      myImages.Images.Add(ICO_INFO, Autorun.Properties.Resources.Symbol_Information);
      myImages.Images.Add(ICO_WARNING, Autorun.Properties.Resources.Symbol_Exclamation);
      myImages.Images.Add(ICO_ERROR, Autorun.Properties.Resources.Symbol_Error);
    }

    private void RefreshInformation()
    {
      Cursor = Cursors.WaitCursor;
      // The list is cleared first, so a refresh replaces the entries instead of appending to them.
      myList.Items.Clear();

      if (_proxy != null)
      {
        Caption = string.Format("{0}: Event log", _proxy.Information.MachineName);
        ListViewItem li;
        DataTable table;
        // Each row must have the columns logDateTime, logId, tskCaption, fkschId, logKey,
        // logSeverity, logSeverityCaption, logMessage and logData, because the indexer throws on a
        // missing name.
        table = _proxy.Log.LogEntries;
        ListViewItem.ListViewSubItem si;
        string image;

        foreach (DataRow row in table.Rows)
        {
          // Severity codes are 0 Verbose, 1 Information, 2 Warning and 4 Error, the same values as
          // the clear-menu tags. The column must hold a byte, since unboxing to any other type
          // throws. Verbose and unknown codes get no icon.
          switch ((byte)row["logSeverity"])
          {
            case (byte)SeverityLevels.Verbose:
              image = null;
              break;
            case (byte)SeverityLevels.Info:
              image = ICO_INFO;
              break;
            case (byte)SeverityLevels.Warning:
              image = ICO_WARNING;
              break;
            case (byte)SeverityLevels.Error:
              image = ICO_ERROR;
              break;
            default:
              image = null;
              break;
          }

          // With Sorting set to Ascending, rows are ordered by this text as a string, not by date
          // value. A null image key leaves the row without an icon.
          li = myList.Items.Add(row["logDateTime"].ToString(), image);
          // The detail view unboxes this as an int, so logId must be an int.
          li.Tag = row["logId"];
          li.SubItems.Add(row["tskCaption"].ToString());
          li.SubItems.Add(row["fkschId"].ToString());
          li.SubItems.Add(row["logKey"].ToString());
          si = li.SubItems.Add(row["logSeverityCaption"].ToString());
          // The severity is stored as an int so the grouping switch below can unbox it. Unknown
          // codes leave the item ungrouped.
          si.Tag = int.Parse(row["logSeverity"].ToString());
          li.SubItems.Add(row["logMessage"].ToString());
          li.SubItems.Add(row["logData"].ToString());

          // Groups only show when ShowGroups is true, but membership is set on every refresh, so
          // toggling grouping needs no other step.
          switch ((int)si.Tag)
          {
            case (int)SeverityLevels.Verbose:
              li.Group = myList.Groups["grpVerbose"];
              break;
            case (int)SeverityLevels.Info:
              li.Group = myList.Groups["grpInformation"];
              break;
            case (int)SeverityLevels.Warning:
              li.Group = myList.Groups["grpWarning"];
              break;
            case (int)SeverityLevels.Error:
              li.Group = myList.Groups["grpError"];
              break;
            default:
              li.Group = null;
              break;
          }
        }

        // Columns are sized after every row is added, so widths fit all rows.
        myList.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        myList.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        myList.Columns[2].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        myList.Columns[3].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        myList.Columns[4].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        myList.Columns[5].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        myList.Columns[6].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
      }
      else
      {
        Caption = "Not connected";
      }

      Cursor = Cursors.Default;
    }
    #endregion

    /// <summary>
    /// Selecting a row with key 42 turns every row whose key is 42 Thistle and resets all others.
    /// Clearing the selection resets every row.
    /// </summary>
    private void myList_SelectedIndexChanged(object sender, EventArgs e)
    {
      Color highlightColor = Color.Thistle;
      // The reset colour is read from the list itself, so unhighlighted rows match the list
      // background.
      Color normalColor = myList.BackColor;
      string contextKey;

      // SubItems[3] is the Context # column. Rows sharing the selected row's key are highlighted.
      // With no selection or no key, a placeholder key is used so rows go back to the normal
      // colour.
      if (myList.SelectedItems.Count == 0 || myList.SelectedItems[0].SubItems[3].Text == "")
      {
        contextKey = "zzz";
      }
      else
      {
        contextKey = myList.SelectedItems[0].SubItems[3].Text;
      }

      foreach (ListViewItem i in myList.Items)
      {
        if (i.SubItems[3].Text == contextKey)
        {
          i.BackColor = highlightColor;
        }
        else
        {
          i.BackColor = normalColor;
        }
      }
    }

    private void mnuRefresh_Click(object sender, EventArgs e)
    {
      RefreshInformation();
    }

    /// <summary>
    /// Nothing happens when not connected or when the user answers No. On Yes, the whole log is
    /// cleared and the list is reloaded.
    /// </summary>
    private void mnuClearAll_Click(object sender, EventArgs e)
    {
      if (_proxy != null)
      {
        if (MessageBox.Show("Do you really want to clear the log?", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
          _proxy.Log.ClearLog();
          RefreshInformation();
        }
      }
    }

    private void mnuGroup_Click(object sender, EventArgs e)
    {
      // ShowGroups is set before the reload, so the rebuilt rows appear under their severity
      // headers.
      myList.ShowGroups = true;
      RefreshInformation();
      // Only one of Group and Ungroup is enabled at a time, matching the current ShowGroups state.
      mnuGroup.Enabled = false;
      mnuUngroup.Enabled = true;
    }

    private void mnuUngroup_Click(object sender, EventArgs e)
    {
      // Rows keep their group, but the list no longer shows the headers.
      myList.ShowGroups = false;
      RefreshInformation();
      mnuGroup.Enabled = true;
      mnuUngroup.Enabled = false;
    }

    private void myList_DoubleClick(object sender, EventArgs e)
    {
      // The proxy passed here is the one the rows were loaded from, because rows exist only after
      // a refresh with a non-null proxy.
      if (myList.SelectedItems.Count > 0)
      {
        LogDialog dlg = new LogDialog();
        dlg.SetData(_proxy, (int)myList.SelectedItems[0].Tag);
        dlg.ShowDialog();
        // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
        dlg.Dispose();
      }
    }

    private void mnuDetail_Click(object sender, EventArgs e)
    {
      // Both routes open the detail for the first selected entry.
      myList_DoubleClick(sender, e);
    }

    /// <summary>
    /// The sender must be one of the four clear items, because its Tag is cast and parsed. For
    /// example, Clear "Warning" items parses "2", clears level 2 through the proxy, then reloads
    /// the list.
    /// </summary>
    private void mnuClearLevel_Click(object sender, EventArgs e)
    {
      if (_proxy != null)
      {
        // The tags "0", "1", "2" and "4" are cast to SeverityLevels and must match the logSeverity
        // codes shown in the list.
        SeverityLevels level = (SeverityLevels)int.Parse(((ToolStripMenuItem)sender).Tag.ToString());
        _proxy.Log.ClearLog(level);
        RefreshInformation();
      }
    }
  }
}
