/*
 * Shows one log entry read-only in a fixed-size dialog. InitializeComponent builds the labelled
 * fields through AddField, and SetData fills them from a row of the server's log table.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Autorun
{
  /// <summary>
  /// Dialog showing one entry of the event log: when, for which task and schedule, its context,
  /// severity, message and data.
  /// </summary>
  public class LogDialog : Form
  {
    #region Class-level variables
    private System.ComponentModel.IContainer components;
    private Label lblDateTime;
    private TextBox txtDateTime;
    private Label lblTask;
    private TextBox txtTask;
    private Label lblSchedule;
    private TextBox txtSchedule;
    private Label lblKey;
    private TextBox txtKey;
    private Label lblSeverity;
    private TextBox txtSeverity;
    private Label lblMessage;
    private TextBox txtMessage;
    private Label lblData;
    private TextBox txtData;
    private Button btClose;
    #endregion

    #region Constructor
    public LogDialog()
    {
      InitializeComponent();
    }
    #endregion

    #region Class initialization
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The label sits at x 12, three pixels below the box's top so its text lines up with the box
    /// text. The box sits at x 100 and is 420 wide. Any height above 20 makes the box multiline
    /// with both scrollbars and no wrapping, so Message (60) and Data (160) scroll while the other
    /// fields stay single-line. Both controls are added to the form here, so callers must not add
    /// them again.
    /// </summary>
    private TextBox AddField(Label label, string caption, int top, int height)
    {
      TextBox box = new TextBox();
      label.AutoSize = true;
      label.Location = new Point(12, top + 3);
      label.Text = caption;
      box.Location = new Point(100, top);
      box.Size = new Size(420, height);
      box.ReadOnly = true;
      box.Multiline = height > 20;
      box.ScrollBars = box.Multiline ? ScrollBars.Both : ScrollBars.None;
      box.WordWrap = false;
      base.Controls.Add(label);
      base.Controls.Add(box);
      return box;
    }

    /// <summary>
    /// Single-line fields are 26 pixels apart (tops 12, 38, 64, 90, 116). Message starts at 142 and
    /// Data at 208, so Data ends at 368, just above the Close button at 376. Close is both
    /// AcceptButton and CancelButton, so Enter and Escape both close the dialog with
    /// DialogResult.Cancel.
    /// </summary>
    private void InitializeComponent()
    {
      this.lblDateTime = new Label();
      this.lblTask = new Label();
      this.lblSchedule = new Label();
      this.lblKey = new Label();
      this.lblSeverity = new Label();
      this.lblMessage = new Label();
      this.lblData = new Label();
      this.btClose = new Button();
      base.SuspendLayout();
      this.txtDateTime = AddField(this.lblDateTime, "Date/Time", 12, 20);
      this.txtDateTime.Name = "txtDateTime";
      this.txtTask = AddField(this.lblTask, "Task", 38, 20);
      this.txtTask.Name = "txtTask";
      this.txtSchedule = AddField(this.lblSchedule, "Sch. #", 64, 20);
      this.txtSchedule.Name = "txtSchedule";
      this.txtKey = AddField(this.lblKey, "Context #", 90, 20);
      this.txtKey.Name = "txtKey";
      this.txtSeverity = AddField(this.lblSeverity, "Severity", 116, 20);
      this.txtSeverity.Name = "txtSeverity";
      this.txtMessage = AddField(this.lblMessage, "Message", 142, 60);
      this.txtMessage.Name = "txtMessage";
      this.txtData = AddField(this.lblData, "Data", 208, 160);
      this.txtData.Name = "txtData";
      this.btClose.DialogResult = DialogResult.Cancel;
      this.btClose.Location = new Point(445, 376);
      this.btClose.Name = "btClose";
      this.btClose.Size = new Size(75, 23);
      this.btClose.Text = "Close";
      this.btClose.UseVisualStyleBackColor = true;
      base.AcceptButton = this.btClose;
      base.CancelButton = this.btClose;
      base.AutoScaleDimensions = new SizeF(6f, 13f);
      base.AutoScaleMode = AutoScaleMode.Font;
      base.ClientSize = new Size(532, 411);
      base.Controls.Add(this.btClose);
      base.FormBorderStyle = FormBorderStyle.FixedDialog;
      base.MaximizeBox = false;
      base.MinimizeBox = false;
      base.Name = "LogDialog";
      base.ShowInTaskbar = false;
      base.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Event detail";
      base.ResumeLayout(false);
      base.PerformLayout();
    }
    #endregion

    /// <summary>
    /// Shows the log entry whose logId is given, as the server lists it.
    /// </summary>
    public void SetData(ServerManagement proxy, int logId)
    {
      // Scans the rows in order and stops at the first one whose logId matches. If no row matches,
      // every field keeps its previous text. The (int) cast needs each row it reaches to hold an
      // int in logId.
      foreach (DataRow row in proxy.Log.LogEntries.Rows)
      {
        if ((int)row["logId"] == logId)
        {
          txtDateTime.Text = row["logDateTime"].ToString();
          txtTask.Text = row["tskCaption"].ToString();
          txtSchedule.Text = row["fkschId"].ToString();
          txtKey.Text = row["logKey"].ToString();
          txtSeverity.Text = row["logSeverityCaption"].ToString();
          // Removing every \r first and then turning each \n into Environment.NewLine makes
          // "a\r\nb" and "a\nb" both show as two lines in the TextBox. A DBNull value shows as an
          // empty string.
          txtMessage.Text = row["logMessage"].ToString().Replace("\r", "").Replace("\n", Environment.NewLine);
          txtData.Text = row["logData"].ToString().Replace("\r", "").Replace("\n", Environment.NewLine);
          break;
        }
      }
    }
  }
}
