namespace Autorun
{
    partial class ScheduleDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.btCancel = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.grpSchedule = new System.Windows.Forms.GroupBox();
            this.optMonthly = new System.Windows.Forms.RadioButton();
            this.optWeekly = new System.Windows.Forms.RadioButton();
            this.optDaily = new System.Windows.Forms.RadioButton();
            this.optShutdown = new System.Windows.Forms.RadioButton();
            this.optStartup = new System.Windows.Forms.RadioButton();
            this.optInactive = new System.Windows.Forms.RadioButton();
            this.cbTask = new System.Windows.Forms.ComboBox();
            this.btTask = new System.Windows.Forms.Button();
            this.grpCommon = new System.Windows.Forms.GroupBox();
            this.lblRepeat = new System.Windows.Forms.Label();
            this.txtRepeat = new System.Windows.Forms.MaskedTextBox();
            this.chkRepeat = new System.Windows.Forms.CheckBox();
            this.chkFinish = new System.Windows.Forms.CheckBox();
            this.txtFinish = new System.Windows.Forms.MaskedTextBox();
            this.txtStart = new System.Windows.Forms.MaskedTextBox();
            this.calFinish = new System.Windows.Forms.DateTimePicker();
            this.calStart = new System.Windows.Forms.DateTimePicker();
            this.lblStart = new System.Windows.Forms.Label();
            this.grpDaily = new System.Windows.Forms.GroupBox();
            this.chkSu = new System.Windows.Forms.CheckBox();
            this.chkSa = new System.Windows.Forms.CheckBox();
            this.chkFr = new System.Windows.Forms.CheckBox();
            this.chkTh = new System.Windows.Forms.CheckBox();
            this.chkWe = new System.Windows.Forms.CheckBox();
            this.chkTu = new System.Windows.Forms.CheckBox();
            this.chkMo = new System.Windows.Forms.CheckBox();
            this.grpMonthly = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbOnWeekDay = new System.Windows.Forms.ComboBox();
            this.cbOnRecurrence = new System.Windows.Forms.ComboBox();
            this.txtDays = new System.Windows.Forms.TextBox();
            this.optOn = new System.Windows.Forms.RadioButton();
            this.optDays = new System.Windows.Forms.RadioButton();
            this.chkDec = new System.Windows.Forms.CheckBox();
            this.chkNov = new System.Windows.Forms.CheckBox();
            this.chkOct = new System.Windows.Forms.CheckBox();
            this.chkSep = new System.Windows.Forms.CheckBox();
            this.chkAug = new System.Windows.Forms.CheckBox();
            this.chkJul = new System.Windows.Forms.CheckBox();
            this.chkJun = new System.Windows.Forms.CheckBox();
            this.chkMay = new System.Windows.Forms.CheckBox();
            this.chkApr = new System.Windows.Forms.CheckBox();
            this.chkMar = new System.Windows.Forms.CheckBox();
            this.chkFeb = new System.Windows.Forms.CheckBox();
            this.chkJan = new System.Windows.Forms.CheckBox();
            this.grpSchedule.SuspendLayout();
            this.grpCommon.SuspendLayout();
            this.grpDaily.SuspendLayout();
            this.grpMonthly.SuspendLayout();
            this.SuspendLayout();
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(307, 276);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 5;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // btOK
            // 
            this.btOK.Location = new System.Drawing.Point(226, 276);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 4;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // grpSchedule
            // 
            this.grpSchedule.Controls.Add(this.optMonthly);
            this.grpSchedule.Controls.Add(this.optWeekly);
            this.grpSchedule.Controls.Add(this.optDaily);
            this.grpSchedule.Controls.Add(this.optShutdown);
            this.grpSchedule.Controls.Add(this.optStartup);
            this.grpSchedule.Controls.Add(this.optInactive);
            this.grpSchedule.Location = new System.Drawing.Point(12, 12);
            this.grpSchedule.Name = "grpSchedule";
            this.grpSchedule.Size = new System.Drawing.Size(86, 258);
            this.grpSchedule.TabIndex = 0;
            this.grpSchedule.TabStop = false;
            // 
            // optMonthly
            // 
            this.optMonthly.AutoSize = true;
            this.optMonthly.Location = new System.Drawing.Point(6, 134);
            this.optMonthly.Name = "optMonthly";
            this.optMonthly.Size = new System.Drawing.Size(62, 17);
            this.optMonthly.TabIndex = 5;
            this.optMonthly.TabStop = true;
            this.optMonthly.Tag = "16";
            this.optMonthly.Text = "Monthly";
            this.optMonthly.UseVisualStyleBackColor = true;
            this.optMonthly.CheckedChanged += new System.EventHandler(this.ScheduleType_CheckedChanged);
            // 
            // optWeekly
            // 
            this.optWeekly.AutoSize = true;
            this.optWeekly.Location = new System.Drawing.Point(6, 111);
            this.optWeekly.Name = "optWeekly";
            this.optWeekly.Size = new System.Drawing.Size(61, 17);
            this.optWeekly.TabIndex = 4;
            this.optWeekly.TabStop = true;
            this.optWeekly.Tag = "8";
            this.optWeekly.Text = "Weekly";
            this.optWeekly.UseVisualStyleBackColor = true;
            this.optWeekly.CheckedChanged += new System.EventHandler(this.ScheduleType_CheckedChanged);
            // 
            // optDaily
            // 
            this.optDaily.AutoSize = true;
            this.optDaily.Location = new System.Drawing.Point(6, 88);
            this.optDaily.Name = "optDaily";
            this.optDaily.Size = new System.Drawing.Size(48, 17);
            this.optDaily.TabIndex = 3;
            this.optDaily.TabStop = true;
            this.optDaily.Tag = "4";
            this.optDaily.Text = "Daily";
            this.optDaily.UseVisualStyleBackColor = true;
            this.optDaily.CheckedChanged += new System.EventHandler(this.ScheduleType_CheckedChanged);
            // 
            // optShutdown
            // 
            this.optShutdown.AutoSize = true;
            this.optShutdown.Location = new System.Drawing.Point(6, 65);
            this.optShutdown.Name = "optShutdown";
            this.optShutdown.Size = new System.Drawing.Size(73, 17);
            this.optShutdown.TabIndex = 2;
            this.optShutdown.TabStop = true;
            this.optShutdown.Tag = "2";
            this.optShutdown.Text = "Shutdown";
            this.optShutdown.UseVisualStyleBackColor = true;
            this.optShutdown.CheckedChanged += new System.EventHandler(this.ScheduleType_CheckedChanged);
            // 
            // optStartup
            // 
            this.optStartup.AutoSize = true;
            this.optStartup.Location = new System.Drawing.Point(6, 42);
            this.optStartup.Name = "optStartup";
            this.optStartup.Size = new System.Drawing.Size(59, 17);
            this.optStartup.TabIndex = 1;
            this.optStartup.TabStop = true;
            this.optStartup.Tag = "1";
            this.optStartup.Text = "Startup";
            this.optStartup.UseVisualStyleBackColor = true;
            this.optStartup.CheckedChanged += new System.EventHandler(this.ScheduleType_CheckedChanged);
            // 
            // optInactive
            // 
            this.optInactive.AutoSize = true;
            this.optInactive.Location = new System.Drawing.Point(6, 19);
            this.optInactive.Name = "optInactive";
            this.optInactive.Size = new System.Drawing.Size(63, 17);
            this.optInactive.TabIndex = 0;
            this.optInactive.TabStop = true;
            this.optInactive.Tag = "0";
            this.optInactive.Text = "Inactive";
            this.optInactive.UseVisualStyleBackColor = true;
            this.optInactive.CheckedChanged += new System.EventHandler(this.ScheduleType_CheckedChanged);
            // 
            // cbTask
            // 
            this.cbTask.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTask.FormattingEnabled = true;
            this.cbTask.Location = new System.Drawing.Point(6, 19);
            this.cbTask.Name = "cbTask";
            this.cbTask.Size = new System.Drawing.Size(236, 21);
            this.cbTask.TabIndex = 0;
            // 
            // btTask
            // 
            this.btTask.Location = new System.Drawing.Point(248, 19);
            this.btTask.Name = "btTask";
            this.btTask.Size = new System.Drawing.Size(24, 21);
            this.btTask.TabIndex = 1;
            this.btTask.Text = "...";
            this.btTask.UseVisualStyleBackColor = true;
            // 
            // grpCommon
            // 
            this.grpCommon.Controls.Add(this.btTask);
            this.grpCommon.Controls.Add(this.cbTask);
            this.grpCommon.Controls.Add(this.lblRepeat);
            this.grpCommon.Controls.Add(this.txtRepeat);
            this.grpCommon.Controls.Add(this.chkRepeat);
            this.grpCommon.Controls.Add(this.chkFinish);
            this.grpCommon.Controls.Add(this.txtFinish);
            this.grpCommon.Controls.Add(this.txtStart);
            this.grpCommon.Controls.Add(this.calFinish);
            this.grpCommon.Controls.Add(this.calStart);
            this.grpCommon.Controls.Add(this.lblStart);
            this.grpCommon.Location = new System.Drawing.Point(104, 12);
            this.grpCommon.Name = "grpCommon";
            this.grpCommon.Size = new System.Drawing.Size(278, 124);
            this.grpCommon.TabIndex = 1;
            this.grpCommon.TabStop = false;
            // 
            // lblRepeat
            // 
            this.lblRepeat.AutoSize = true;
            this.lblRepeat.Enabled = false;
            this.lblRepeat.Location = new System.Drawing.Point(161, 101);
            this.lblRepeat.Name = "lblRepeat";
            this.lblRepeat.Size = new System.Drawing.Size(50, 13);
            this.lblRepeat.TabIndex = 10;
            this.lblRepeat.Text = "(HH:MM)";
            // 
            // txtRepeat
            // 
            this.txtRepeat.Enabled = false;
            this.txtRepeat.Location = new System.Drawing.Point(114, 97);
            this.txtRepeat.Mask = "00:00";
            this.txtRepeat.Name = "txtRepeat";
            this.txtRepeat.Size = new System.Drawing.Size(41, 20);
            this.txtRepeat.TabIndex = 9;
            this.txtRepeat.Text = "0000";
            // 
            // chkRepeat
            // 
            this.chkRepeat.AutoSize = true;
            this.chkRepeat.Location = new System.Drawing.Point(15, 100);
            this.chkRepeat.Name = "chkRepeat";
            this.chkRepeat.Size = new System.Drawing.Size(93, 17);
            this.chkRepeat.TabIndex = 8;
            this.chkRepeat.Text = "Repeat every:";
            this.chkRepeat.UseVisualStyleBackColor = true;
            this.chkRepeat.CheckedChanged += new System.EventHandler(this.chkRepeat_CheckedChanged);
            // 
            // chkFinish
            // 
            this.chkFinish.AutoSize = true;
            this.chkFinish.Location = new System.Drawing.Point(15, 74);
            this.chkFinish.Name = "chkFinish";
            this.chkFinish.Size = new System.Drawing.Size(55, 17);
            this.chkFinish.TabIndex = 5;
            this.chkFinish.Text = "Expire";
            this.chkFinish.UseVisualStyleBackColor = true;
            this.chkFinish.CheckedChanged += new System.EventHandler(this.chkFinish_CheckedChanged);
            // 
            // txtFinish
            // 
            this.txtFinish.Location = new System.Drawing.Point(231, 72);
            this.txtFinish.Mask = "00:00";
            this.txtFinish.Name = "txtFinish";
            this.txtFinish.Size = new System.Drawing.Size(41, 20);
            this.txtFinish.TabIndex = 7;
            this.txtFinish.Text = "2359";
            // 
            // txtStart
            // 
            this.txtStart.Location = new System.Drawing.Point(231, 46);
            this.txtStart.Mask = "00:00";
            this.txtStart.Name = "txtStart";
            this.txtStart.Size = new System.Drawing.Size(41, 20);
            this.txtStart.TabIndex = 4;
            this.txtStart.Text = "0000";
            // 
            // calFinish
            // 
            this.calFinish.Enabled = false;
            this.calFinish.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.calFinish.Location = new System.Drawing.Point(76, 72);
            this.calFinish.Name = "calFinish";
            this.calFinish.Size = new System.Drawing.Size(149, 20);
            this.calFinish.TabIndex = 6;
            // 
            // calStart
            // 
            this.calStart.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.calStart.Location = new System.Drawing.Point(76, 46);
            this.calStart.Name = "calStart";
            this.calStart.Size = new System.Drawing.Size(149, 20);
            this.calStart.TabIndex = 3;
            // 
            // lblStart
            // 
            this.lblStart.AutoSize = true;
            this.lblStart.Location = new System.Drawing.Point(12, 49);
            this.lblStart.Name = "lblStart";
            this.lblStart.Size = new System.Drawing.Size(32, 13);
            this.lblStart.TabIndex = 2;
            this.lblStart.Text = "Start:";
            // 
            // grpDaily
            // 
            this.grpDaily.Controls.Add(this.chkSu);
            this.grpDaily.Controls.Add(this.chkSa);
            this.grpDaily.Controls.Add(this.chkFr);
            this.grpDaily.Controls.Add(this.chkTh);
            this.grpDaily.Controls.Add(this.chkWe);
            this.grpDaily.Controls.Add(this.chkTu);
            this.grpDaily.Controls.Add(this.chkMo);
            this.grpDaily.Location = new System.Drawing.Point(104, 142);
            this.grpDaily.Name = "grpDaily";
            this.grpDaily.Size = new System.Drawing.Size(278, 128);
            this.grpDaily.TabIndex = 2;
            this.grpDaily.TabStop = false;
            // 
            // chkSu
            // 
            this.chkSu.AutoSize = true;
            this.chkSu.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkSu.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.chkSu.Location = new System.Drawing.Point(51, 42);
            this.chkSu.Name = "chkSu";
            this.chkSu.Size = new System.Drawing.Size(39, 17);
            this.chkSu.TabIndex = 6;
            this.chkSu.Text = "Su";
            this.chkSu.UseVisualStyleBackColor = true;
            // 
            // chkSa
            // 
            this.chkSa.AutoSize = true;
            this.chkSa.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkSa.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.chkSa.Location = new System.Drawing.Point(6, 42);
            this.chkSa.Name = "chkSa";
            this.chkSa.Size = new System.Drawing.Size(39, 17);
            this.chkSa.TabIndex = 5;
            this.chkSa.Text = "Sa";
            this.chkSa.UseVisualStyleBackColor = true;
            // 
            // chkFr
            // 
            this.chkFr.AutoSize = true;
            this.chkFr.Location = new System.Drawing.Point(192, 19);
            this.chkFr.Name = "chkFr";
            this.chkFr.Size = new System.Drawing.Size(35, 17);
            this.chkFr.TabIndex = 4;
            this.chkFr.Text = "Fr";
            this.chkFr.UseVisualStyleBackColor = true;
            // 
            // chkTh
            // 
            this.chkTh.AutoSize = true;
            this.chkTh.Location = new System.Drawing.Point(147, 19);
            this.chkTh.Name = "chkTh";
            this.chkTh.Size = new System.Drawing.Size(39, 17);
            this.chkTh.TabIndex = 3;
            this.chkTh.Text = "Th";
            this.chkTh.UseVisualStyleBackColor = true;
            // 
            // chkWe
            // 
            this.chkWe.AutoSize = true;
            this.chkWe.Location = new System.Drawing.Point(98, 19);
            this.chkWe.Name = "chkWe";
            this.chkWe.Size = new System.Drawing.Size(43, 17);
            this.chkWe.TabIndex = 2;
            this.chkWe.Text = "We";
            this.chkWe.UseVisualStyleBackColor = true;
            // 
            // chkTu
            // 
            this.chkTu.AutoSize = true;
            this.chkTu.Location = new System.Drawing.Point(53, 19);
            this.chkTu.Name = "chkTu";
            this.chkTu.Size = new System.Drawing.Size(39, 17);
            this.chkTu.TabIndex = 1;
            this.chkTu.Text = "Tu";
            this.chkTu.UseVisualStyleBackColor = true;
            // 
            // chkMo
            // 
            this.chkMo.AutoSize = true;
            this.chkMo.Location = new System.Drawing.Point(6, 19);
            this.chkMo.Name = "chkMo";
            this.chkMo.Size = new System.Drawing.Size(41, 17);
            this.chkMo.TabIndex = 0;
            this.chkMo.Text = "Mo";
            this.chkMo.UseVisualStyleBackColor = true;
            // 
            // grpMonthly
            // 
            this.grpMonthly.Controls.Add(this.label1);
            this.grpMonthly.Controls.Add(this.cbOnWeekDay);
            this.grpMonthly.Controls.Add(this.cbOnRecurrence);
            this.grpMonthly.Controls.Add(this.txtDays);
            this.grpMonthly.Controls.Add(this.optOn);
            this.grpMonthly.Controls.Add(this.optDays);
            this.grpMonthly.Controls.Add(this.chkDec);
            this.grpMonthly.Controls.Add(this.chkNov);
            this.grpMonthly.Controls.Add(this.chkOct);
            this.grpMonthly.Controls.Add(this.chkSep);
            this.grpMonthly.Controls.Add(this.chkAug);
            this.grpMonthly.Controls.Add(this.chkJul);
            this.grpMonthly.Controls.Add(this.chkJun);
            this.grpMonthly.Controls.Add(this.chkMay);
            this.grpMonthly.Controls.Add(this.chkApr);
            this.grpMonthly.Controls.Add(this.chkMar);
            this.grpMonthly.Controls.Add(this.chkFeb);
            this.grpMonthly.Controls.Add(this.chkJan);
            this.grpMonthly.Location = new System.Drawing.Point(104, 142);
            this.grpMonthly.Name = "grpMonthly";
            this.grpMonthly.Size = new System.Drawing.Size(278, 128);
            this.grpMonthly.TabIndex = 3;
            this.grpMonthly.TabStop = false;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(58, 90);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(214, 35);
            this.label1.TabIndex = 17;
            this.label1.Text = "Type day numbers and/or day ranges separated by commas. I.e., type 1, 3, 5-15";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbOnWeekDay
            // 
            this.cbOnWeekDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOnWeekDay.FormattingEnabled = true;
            this.cbOnWeekDay.Location = new System.Drawing.Point(139, 65);
            this.cbOnWeekDay.Name = "cbOnWeekDay";
            this.cbOnWeekDay.Size = new System.Drawing.Size(132, 21);
            this.cbOnWeekDay.TabIndex = 16;
            this.cbOnWeekDay.Visible = false;
            // 
            // cbOnRecurrence
            // 
            this.cbOnRecurrence.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOnRecurrence.FormattingEnabled = true;
            this.cbOnRecurrence.Location = new System.Drawing.Point(61, 65);
            this.cbOnRecurrence.Name = "cbOnRecurrence";
            this.cbOnRecurrence.Size = new System.Drawing.Size(72, 21);
            this.cbOnRecurrence.TabIndex = 15;
            this.cbOnRecurrence.Visible = false;
            // 
            // txtDays
            // 
            this.txtDays.Location = new System.Drawing.Point(61, 65);
            this.txtDays.Name = "txtDays";
            this.txtDays.Size = new System.Drawing.Size(211, 20);
            this.txtDays.TabIndex = 13;
            // 
            // optOn
            // 
            this.optOn.AutoSize = true;
            this.optOn.Enabled = false;
            this.optOn.Location = new System.Drawing.Point(6, 88);
            this.optOn.Name = "optOn";
            this.optOn.Size = new System.Drawing.Size(39, 17);
            this.optOn.TabIndex = 14;
            this.optOn.Text = "On";
            this.optOn.UseVisualStyleBackColor = true;
            // 
            // optDays
            // 
            this.optDays.AutoSize = true;
            this.optDays.Checked = true;
            this.optDays.Location = new System.Drawing.Point(6, 65);
            this.optDays.Name = "optDays";
            this.optDays.Size = new System.Drawing.Size(49, 17);
            this.optDays.TabIndex = 12;
            this.optDays.TabStop = true;
            this.optDays.Text = "Days";
            this.optDays.UseVisualStyleBackColor = true;
            this.optDays.CheckedChanged += new System.EventHandler(this.optDays_CheckedChanged);
            // 
            // chkDec
            // 
            this.chkDec.AutoSize = true;
            this.chkDec.Location = new System.Drawing.Point(225, 42);
            this.chkDec.Name = "chkDec";
            this.chkDec.Size = new System.Drawing.Size(46, 17);
            this.chkDec.TabIndex = 11;
            this.chkDec.Text = "Dec";
            this.chkDec.UseVisualStyleBackColor = true;
            // 
            // chkNov
            // 
            this.chkNov.AutoSize = true;
            this.chkNov.Location = new System.Drawing.Point(178, 42);
            this.chkNov.Name = "chkNov";
            this.chkNov.Size = new System.Drawing.Size(46, 17);
            this.chkNov.TabIndex = 10;
            this.chkNov.Text = "Nov";
            this.chkNov.UseVisualStyleBackColor = true;
            // 
            // chkOct
            // 
            this.chkOct.AutoSize = true;
            this.chkOct.Location = new System.Drawing.Point(135, 42);
            this.chkOct.Name = "chkOct";
            this.chkOct.Size = new System.Drawing.Size(43, 17);
            this.chkOct.TabIndex = 9;
            this.chkOct.Text = "Oct";
            this.chkOct.UseVisualStyleBackColor = true;
            // 
            // chkSep
            // 
            this.chkSep.AutoSize = true;
            this.chkSep.Location = new System.Drawing.Point(90, 42);
            this.chkSep.Name = "chkSep";
            this.chkSep.Size = new System.Drawing.Size(45, 17);
            this.chkSep.TabIndex = 8;
            this.chkSep.Text = "Sep";
            this.chkSep.UseVisualStyleBackColor = true;
            // 
            // chkAug
            // 
            this.chkAug.AutoSize = true;
            this.chkAug.Location = new System.Drawing.Point(47, 42);
            this.chkAug.Name = "chkAug";
            this.chkAug.Size = new System.Drawing.Size(45, 17);
            this.chkAug.TabIndex = 7;
            this.chkAug.Text = "Aug";
            this.chkAug.UseVisualStyleBackColor = true;
            // 
            // chkJul
            // 
            this.chkJul.AutoSize = true;
            this.chkJul.Location = new System.Drawing.Point(6, 42);
            this.chkJul.Name = "chkJul";
            this.chkJul.Size = new System.Drawing.Size(39, 17);
            this.chkJul.TabIndex = 6;
            this.chkJul.Text = "Jul";
            this.chkJul.UseVisualStyleBackColor = true;
            // 
            // chkJun
            // 
            this.chkJun.AutoSize = true;
            this.chkJun.Location = new System.Drawing.Point(225, 19);
            this.chkJun.Name = "chkJun";
            this.chkJun.Size = new System.Drawing.Size(43, 17);
            this.chkJun.TabIndex = 5;
            this.chkJun.Text = "Jun";
            this.chkJun.UseVisualStyleBackColor = true;
            // 
            // chkMay
            // 
            this.chkMay.AutoSize = true;
            this.chkMay.Location = new System.Drawing.Point(178, 19);
            this.chkMay.Name = "chkMay";
            this.chkMay.Size = new System.Drawing.Size(46, 17);
            this.chkMay.TabIndex = 4;
            this.chkMay.Text = "May";
            this.chkMay.UseVisualStyleBackColor = true;
            // 
            // chkApr
            // 
            this.chkApr.AutoSize = true;
            this.chkApr.Location = new System.Drawing.Point(135, 19);
            this.chkApr.Name = "chkApr";
            this.chkApr.Size = new System.Drawing.Size(42, 17);
            this.chkApr.TabIndex = 3;
            this.chkApr.Text = "Apr";
            this.chkApr.UseVisualStyleBackColor = true;
            // 
            // chkMar
            // 
            this.chkMar.AutoSize = true;
            this.chkMar.Location = new System.Drawing.Point(90, 19);
            this.chkMar.Name = "chkMar";
            this.chkMar.Size = new System.Drawing.Size(44, 17);
            this.chkMar.TabIndex = 2;
            this.chkMar.Text = "Mar";
            this.chkMar.UseVisualStyleBackColor = true;
            // 
            // chkFeb
            // 
            this.chkFeb.AutoSize = true;
            this.chkFeb.Location = new System.Drawing.Point(48, 19);
            this.chkFeb.Name = "chkFeb";
            this.chkFeb.Size = new System.Drawing.Size(44, 17);
            this.chkFeb.TabIndex = 1;
            this.chkFeb.Text = "Feb";
            this.chkFeb.UseVisualStyleBackColor = true;
            // 
            // chkJan
            // 
            this.chkJan.AutoSize = true;
            this.chkJan.Location = new System.Drawing.Point(6, 19);
            this.chkJan.Name = "chkJan";
            this.chkJan.Size = new System.Drawing.Size(43, 17);
            this.chkJan.TabIndex = 0;
            this.chkJan.Text = "Jan";
            this.chkJan.UseVisualStyleBackColor = true;
            // 
            // ScheduleDialog
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(394, 307);
            this.Controls.Add(this.grpCommon);
            this.Controls.Add(this.grpSchedule);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.grpMonthly);
            this.Controls.Add(this.grpDaily);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScheduleDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Schedule a Task";
            this.grpSchedule.ResumeLayout(false);
            this.grpSchedule.PerformLayout();
            this.grpCommon.ResumeLayout(false);
            this.grpCommon.PerformLayout();
            this.grpDaily.ResumeLayout(false);
            this.grpDaily.PerformLayout();
            this.grpMonthly.ResumeLayout(false);
            this.grpMonthly.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.GroupBox grpSchedule;
        private System.Windows.Forms.RadioButton optMonthly;
        private System.Windows.Forms.RadioButton optWeekly;
        private System.Windows.Forms.RadioButton optDaily;
        private System.Windows.Forms.RadioButton optShutdown;
        private System.Windows.Forms.RadioButton optStartup;
        private System.Windows.Forms.RadioButton optInactive;
        private System.Windows.Forms.Button btTask;
        private System.Windows.Forms.ComboBox cbTask;
        private System.Windows.Forms.GroupBox grpCommon;
        private System.Windows.Forms.Label lblRepeat;
        private System.Windows.Forms.MaskedTextBox txtRepeat;
        private System.Windows.Forms.CheckBox chkRepeat;
        private System.Windows.Forms.CheckBox chkFinish;
        private System.Windows.Forms.MaskedTextBox txtFinish;
        private System.Windows.Forms.MaskedTextBox txtStart;
        private System.Windows.Forms.DateTimePicker calFinish;
        private System.Windows.Forms.DateTimePicker calStart;
        private System.Windows.Forms.Label lblStart;
        private System.Windows.Forms.GroupBox grpDaily;
        private System.Windows.Forms.CheckBox chkSu;
        private System.Windows.Forms.CheckBox chkSa;
        private System.Windows.Forms.CheckBox chkFr;
        private System.Windows.Forms.CheckBox chkTh;
        private System.Windows.Forms.CheckBox chkWe;
        private System.Windows.Forms.CheckBox chkTu;
        private System.Windows.Forms.CheckBox chkMo;
        private System.Windows.Forms.GroupBox grpMonthly;
        private System.Windows.Forms.CheckBox chkDec;
        private System.Windows.Forms.CheckBox chkNov;
        private System.Windows.Forms.CheckBox chkOct;
        private System.Windows.Forms.CheckBox chkSep;
        private System.Windows.Forms.CheckBox chkAug;
        private System.Windows.Forms.CheckBox chkJul;
        private System.Windows.Forms.CheckBox chkJun;
        private System.Windows.Forms.CheckBox chkMay;
        private System.Windows.Forms.CheckBox chkApr;
        private System.Windows.Forms.CheckBox chkMar;
        private System.Windows.Forms.CheckBox chkFeb;
        private System.Windows.Forms.CheckBox chkJan;
        private System.Windows.Forms.ComboBox cbOnWeekDay;
        private System.Windows.Forms.ComboBox cbOnRecurrence;
        private System.Windows.Forms.TextBox txtDays;
        private System.Windows.Forms.RadioButton optOn;
        private System.Windows.Forms.RadioButton optDays;
        private System.Windows.Forms.Label label1;
    }
}
