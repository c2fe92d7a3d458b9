/*
 * Lets the user create or edit a schedule entry for a configured task and saves it through the
 * server proxy. One of the SetData overloads must run before the dialog is shown: it stores the
 * proxy, fills the three combo boxes through LoadData and, for an existing record, copies the
 * stored ScheduleItem into the controls. The schedule-type radios and the Expire, Repeat and Days
 * checkboxes decide which inputs are enabled or visible. On OK, btOK_Click validates the inputs
 * and rebuilds the schedule values from the controls. It then adds a new entry or updates the
 * loaded one, depending on whether _item is null.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Autorun
{
    public partial class ScheduleDialog : Form
    {
        #region Private Fields

        /// <summary>
        /// Server connection passed to SetData; LoadTasks reads the task list from it and
        /// btOK_Click saves through its Scheduler.
        /// </summary>
        private ServerManagement _proxy;
        /// <summary>
        /// Schedule record being edited; null makes OK create a new entry with Scheduler.Add
        /// instead of updating.
        /// </summary>
        private ScheduleItem _item;

        #endregion

        public ScheduleDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the dialog for a new schedule with the given task preselected; _item is not
        /// touched, so on a fresh dialog it stays null and OK adds a new entry.
        /// </summary>
        public void SetData(ServerManagement proxy, TaskConfigurationItem task)
        {
            // _proxy must be set before LoadData, because LoadTasks enumerates the tasks
            // configured on it.
            _proxy = proxy;

            // The task list has to be bound before SelectedValue is set, otherwise there is
            // nothing for it to match; it holds the ids as strings.
            LoadData();
            cbTask.SelectedValue = task.Id.ToString();
        }

        /// <summary>
        /// Opens the dialog for the schedule record recordId; zero means a new schedule, with the
        /// controls left at their designer defaults.
        /// </summary>
        public void SetData(ServerManagement proxy, Int32 recordId)
        {
            _proxy = proxy;

            LoadData();
            if (recordId == 0)
            {
                _item = null;
                return;
            }

            _item = _proxy.Scheduler.GetScheduleInformation(recordId);
            // The task combo is matched by the id as text, as LoadTasks stores it. The type radio
            // is then found by name, "opt" plus the enum name (Weekly gives optWeekly), so radio
            // names must stay in step with ScheduleTypes. Checking it also runs
            // ScheduleType_CheckedChanged, which shows the matching panel.
            cbTask.SelectedValue = _item.TaskId.ToString();
            ((RadioButton)grpSchedule.Controls[String.Format("opt{0}", _item.Types)]).Checked = true;
            // The stored start is split into the date picker and an HH:mm string for the masked
            // box, e.g. 07:45.
            calStart.Value = _item.StartDateTime.Date;
            txtStart.Text = _item.StartDateTime.ToString("HH:mm");

            // A finish date of DateTime.MaxValue marks "never expires", the value btOK_Click
            // writes when Expire is unchecked; checking chkFinish also enables calFinish through
            // its handler.
            if (_item.FinishDate.Date == DateTime.MaxValue.Date)
            {
                chkFinish.Checked = false;
            }
            else
            {
                chkFinish.Checked = true;
                calFinish.Value = _item.FinishDate.Date;
            }

            // A zero RepeatEvery means no repeat, matching what btOK_Click stores when Repeat is
            // unchecked; only a repeating schedule gets its interval and finish time shown.
            if (_item.RepeatEvery == TimeSpan.Zero)
            {
                chkRepeat.Checked = false;
            }
            else
            {
                chkRepeat.Checked = true;
                txtRepeat.Text = _item.RepeatEvery.ToString();
                txtFinish.Text = _item.FinishTime.TimeOfDay.ToString();
            }

            // Only Weekly and Monthly carry extra settings; other types leave the day and month
            // controls as they are.
            switch (_item.Types)
            {
                // Each weekday box is checked when its flag bit is set in RunOnWeekDays.
                case ScheduleTypes.Weekly:
                    chkMo.Checked = (_item.RunOnWeekDays & ScheduleWeekDays.Monday) == ScheduleWeekDays.Monday;
                    chkTu.Checked = (_item.RunOnWeekDays & ScheduleWeekDays.Tuesday) == ScheduleWeekDays.Tuesday;
                    chkWe.Checked = (_item.RunOnWeekDays & ScheduleWeekDays.Wednesday) == ScheduleWeekDays.Wednesday;
                    chkTh.Checked = (_item.RunOnWeekDays & ScheduleWeekDays.Thursday) == ScheduleWeekDays.Thursday;
                    chkFr.Checked = (_item.RunOnWeekDays & ScheduleWeekDays.Friday) == ScheduleWeekDays.Friday;
                    chkSa.Checked = (_item.RunOnWeekDays & ScheduleWeekDays.Saturday) == ScheduleWeekDays.Saturday;
                    chkSu.Checked = (_item.RunOnWeekDays & ScheduleWeekDays.Sunday) == ScheduleWeekDays.Sunday;
                    break;

                // The same flag test is applied to the twelve month boxes against RunOnMonths.
                case ScheduleTypes.Monthly:
                    chkJan.Checked = (_item.RunOnMonths & ScheduleMonths.Jan) == ScheduleMonths.Jan;
                    chkFeb.Checked = (_item.RunOnMonths & ScheduleMonths.Feb) == ScheduleMonths.Feb;
                    chkMar.Checked = (_item.RunOnMonths & ScheduleMonths.Mar) == ScheduleMonths.Mar;
                    chkApr.Checked = (_item.RunOnMonths & ScheduleMonths.Apr) == ScheduleMonths.Apr;
                    chkMay.Checked = (_item.RunOnMonths & ScheduleMonths.May) == ScheduleMonths.May;
                    chkJun.Checked = (_item.RunOnMonths & ScheduleMonths.Jun) == ScheduleMonths.Jun;
                    chkJul.Checked = (_item.RunOnMonths & ScheduleMonths.Jul) == ScheduleMonths.Jul;
                    chkAug.Checked = (_item.RunOnMonths & ScheduleMonths.Aug) == ScheduleMonths.Aug;
                    chkSep.Checked = (_item.RunOnMonths & ScheduleMonths.Sep) == ScheduleMonths.Sep;
                    chkOct.Checked = (_item.RunOnMonths & ScheduleMonths.Oct) == ScheduleMonths.Oct;
                    chkNov.Checked = (_item.RunOnMonths & ScheduleMonths.Nov) == ScheduleMonths.Nov;
                    chkDec.Checked = (_item.RunOnMonths & ScheduleMonths.Dec) == ScheduleMonths.Dec;
                    
                    // RunOnDays holds the DayRange raw value that btOK_Click stores; DayRange
                    // turns it back into editable text.
                    DayRange dr = new DayRange(_item.RunOnDays);
                    txtDays.Text = dr.ToString();
                    // An empty day text from DayRange selects the "On" option with its stored
                    // occurrence and weekday; any other text selects "Days".
                    if (txtDays.Text.Length > 0)
                    {
                        optDays.Checked = true;
                    }
                    else
                    {
                        optOn.Checked = true;
                        // The combo values are enum names, so the stored enums are selected by
                        // their ToString names.
                        cbOnRecurrence.SelectedValue = _item.RunOnDayOccurences.ToString();
                        cbOnWeekDay.SelectedValue = _item.RunOnWeekDays.ToString();
                    }
                    break;
            }
        }

        /// <summary>
        /// Binds all three combos. It needs _proxy already set, and it must run before any
        /// SelectedValue assignment, which only matches rows that are already bound.
        /// </summary>
        private void LoadData() 
        {
            LoadRecurrence();
            LoadWeekDays();
            LoadTasks();
        }

        /// <summary>
        /// Fills cbOnWeekDay with one row per ScheduleWeekDays name except None. The columns are
        /// added without a type, so they are string columns and the value is held as text, which
        /// btOK_Click parses back with Enum.Parse.
        /// </summary>
        private void LoadWeekDays()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ValueMember");
            dt.Columns.Add("DisplayMember");

            foreach (String st in Enum.GetNames(typeof(ScheduleWeekDays)))
            {
                if ((ScheduleWeekDays)Enum.Parse(typeof(ScheduleWeekDays), st) != ScheduleWeekDays.None)
                {
                    dt.Rows.Add(Enum.Parse(typeof(ScheduleWeekDays), st), st);
                }
            }

            cbOnWeekDay.DisplayMember = "DisplayMember";
            cbOnWeekDay.ValueMember = "ValueMember";
            cbOnWeekDay.DataSource = dt;
        }

        /// <summary>
        /// Same pattern for cbOnRecurrence over ScheduleRunOnDayOccurences, again leaving out None,
        /// so a None occurrence can never be selected.
        /// </summary>
        private void LoadRecurrence()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ValueMember");
            dt.Columns.Add("DisplayMember");

            foreach (String st in Enum.GetNames(typeof(ScheduleRunOnDayOccurences)))
            {
                if ((ScheduleRunOnDayOccurences)Enum.Parse(typeof(ScheduleRunOnDayOccurences), st) != ScheduleRunOnDayOccurences.None)
                {
                    dt.Rows.Add(Enum.Parse(typeof(ScheduleRunOnDayOccurences), st), st);
                }
            }

            cbOnRecurrence.DisplayMember = "DisplayMember";
            cbOnRecurrence.ValueMember = "ValueMember";
            cbOnRecurrence.DataSource = dt;
        }

        /// <summary>
        /// One row per configured task, with the id as value and the caption as display;
        /// cbTask.SelectedValue is therefore the id as text, parsed back with Int32.Parse in
        /// btOK_Click.
        /// </summary>
        private void LoadTasks()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ValueMember");
            dt.Columns.Add("DisplayMember");

            foreach (TaskConfigurationItem task in _proxy.Configuration.Tasks.Items)
            {
                dt.Rows.Add(task.Id, task.Caption);
            }

            cbTask.DisplayMember = "DisplayMember";
            cbTask.ValueMember = "ValueMember";
            cbTask.DataSource = dt;
        }

        #region Control Events

        /// <summary>
        /// Shared by all six type radios. The type comes from the sender's name after the
        /// three-character "opt" prefix, parsed case-insensitively, e.g. "optShutdown" gives
        /// Shutdown. A change of selection raises this for both the radio being cleared and the one
        /// being set.
        /// </summary>
        private void ScheduleType_CheckedChanged(object sender, EventArgs e)
        {
            ScheduleTypes st = (ScheduleTypes)Enum.Parse(typeof(ScheduleTypes), ((RadioButton)sender).Name.Substring(3), true);

            switch (st) 
            {
                // Inactive disables the whole common group and hides both detail panels.
                case ScheduleTypes.Inactive:
                    grpCommon.Enabled = false;
                    grpDaily.Visible = false;
                    grpMonthly.Visible = false;
                    break;
                // Startup and Shutdown keep the task, start date and expiry usable but disable the
                // start time and all repeat inputs.
                case ScheduleTypes.Startup:
                case ScheduleTypes.Shutdown:
                    grpCommon.Enabled = true;
                    txtStart.Enabled = false;
                    txtFinish.Enabled = false;
                    chkRepeat.Enabled = false;
                    txtRepeat.Enabled = false;
                    lblRepeat.Enabled = false;
                    grpDaily.Visible = false;
                    grpMonthly.Visible = false;
                    break;
                // Timed types enable the start time, while finish time, repeat interval and its
                // label follow chkRepeat, the same rule chkRepeat_CheckedChanged applies. Weekly
                // and Monthly differ only in which detail panel shows; grpDaily and grpMonthly
                // share one position on the form, so only one is shown at a time.
                case ScheduleTypes.Daily:
                    grpCommon.Enabled = true;
                    txtStart.Enabled = true;
                    txtFinish.Enabled = chkRepeat.Checked;
                    chkRepeat.Enabled = true;
                    txtRepeat.Enabled = chkRepeat.Checked;
                    lblRepeat.Enabled = chkRepeat.Checked;
                    grpDaily.Visible = false;
                    grpMonthly.Visible = false;
                    break;
                case ScheduleTypes.Weekly:
                    grpCommon.Enabled = true;
                    txtStart.Enabled = true;
                    txtFinish.Enabled = chkRepeat.Checked;
                    chkRepeat.Enabled = true;
                    txtRepeat.Enabled = chkRepeat.Checked;
                    lblRepeat.Enabled = chkRepeat.Checked;
                    grpDaily.Visible = true;
                    grpMonthly.Visible = false;
                    break;
                case ScheduleTypes.Monthly:
                    grpCommon.Enabled = true;
                    txtStart.Enabled = true;
                    txtFinish.Enabled = chkRepeat.Checked;
                    chkRepeat.Enabled = true;
                    txtRepeat.Enabled = chkRepeat.Checked;
                    lblRepeat.Enabled = chkRepeat.Checked;
                    grpDaily.Visible = false;
                    grpMonthly.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// The expiry date is editable only while Expire is checked.
        /// </summary>
        private void chkFinish_CheckedChanged(object sender, EventArgs e)
        {
            calFinish.Enabled = chkFinish.Checked;
        }

        /// <summary>
        /// The finish time is tied to repeat: it can be edited only while the task repeats.
        /// </summary>
        private void chkRepeat_CheckedChanged(object sender, EventArgs e)
        {
            txtRepeat.Enabled = chkRepeat.Checked;
            lblRepeat.Enabled = chkRepeat.Checked;
            txtFinish.Enabled = chkRepeat.Checked;
        }

        /// <summary>
        /// Wired to optDays only, but optOn shares its group, so toggling either raises it. The day
        /// text box and the two combos sit in the same spot and are swapped.
        /// </summary>
        private void optDays_CheckedChanged(object sender, EventArgs e)
        {
            txtDays.Visible = optDays.Checked;
            cbOnRecurrence.Visible = optOn.Checked;
            cbOnWeekDay.Visible = optOn.Checked;
        }

        /// <summary>
        /// Validates, collects the values from the controls, then saves. Each early return leaves
        /// the dialog open, since btOK has no DialogResult of its own.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            if (cbTask.SelectedIndex == -1)
            {
                MessageBox.Show("No task selected", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Compares the full picker values, time of day included.
            if (chkFinish.Checked && calFinish.Value < calStart.Value)
            {
                MessageBox.Show("The finish date should be greater than the start date", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The checked radio decides the type; with none checked it falls back to Inactive.
            ScheduleTypes types;

            if (optInactive.Checked)
            {
                types = ScheduleTypes.Inactive;
            }
            else if (optStartup.Checked)
            {
                types = ScheduleTypes.Startup;
            }
            else if (optShutdown.Checked)
            {
                types = ScheduleTypes.Shutdown;
            }
            else if (optDaily.Checked)
            {
                types = ScheduleTypes.Daily;
            }
            else if (optWeekly.Checked)
            {
                types = ScheduleTypes.Weekly;
            }
            else if (optMonthly.Checked)
            {
                types = ScheduleTypes.Monthly;
            }
            else
            {
                types = ScheduleTypes.Inactive;
            }

            ScheduleWeekDays weekDays = ScheduleWeekDays.None;
            // Weekdays stay None unless the type is Weekly, or Monthly with the "On" option, so
            // saving under another type clears any stored weekdays.
            if (types == ScheduleTypes.Weekly)
            {
                //  Fill weekdays
                if (chkMo.Checked) weekDays |= ScheduleWeekDays.Monday;
                if (chkTu.Checked) weekDays |= ScheduleWeekDays.Tuesday;
                if (chkWe.Checked) weekDays |= ScheduleWeekDays.Wednesday;
                if (chkTh.Checked) weekDays |= ScheduleWeekDays.Thursday;
                if (chkFr.Checked) weekDays |= ScheduleWeekDays.Friday;
                if (chkSa.Checked) weekDays |= ScheduleWeekDays.Saturday;
                if (chkSu.Checked) weekDays |= ScheduleWeekDays.Sunday;
            }

            // Months, day set and occurrence start empty and are filled only for Monthly, so
            // saving under any other type clears them.
            ScheduleMonths months = ScheduleMonths.None;
            Int32 days = 0;
            ScheduleRunOnDayOccurences recurrences = ScheduleRunOnDayOccurences.None;

            if (types == ScheduleTypes.Monthly)
            {
                //  Fill Months
                if (chkJan.Checked) months |= ScheduleMonths.Jan;
                if (chkFeb.Checked) months |= ScheduleMonths.Feb;
                if (chkMar.Checked) months |= ScheduleMonths.Mar;
                if (chkApr.Checked) months |= ScheduleMonths.Apr;
                if (chkMay.Checked) months |= ScheduleMonths.May;
                if (chkJun.Checked) months |= ScheduleMonths.Jun;
                if (chkJul.Checked) months |= ScheduleMonths.Jul;
                if (chkAug.Checked) months |= ScheduleMonths.Aug;
                if (chkSep.Checked) months |= ScheduleMonths.Sep;
                if (chkOct.Checked) months |= ScheduleMonths.Oct;
                if (chkNov.Checked) months |= ScheduleMonths.Nov;
                if (chkDec.Checked) months |= ScheduleMonths.Dec;

                //  Fill Days
                if (optDays.Checked)
                {
                    DayRange dr;
                    // Text that DayRange cannot parse stops the save with an error; a valid range
                    // is stored as its raw integer.
                    if (DayRange.TryParse(txtDays.Text, out dr))
                    {
                        days = dr.RawValue;
                    }
                    else 
                    {
                        MessageBox.Show("The day range is not valid", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                else if (cbOnRecurrence.SelectedIndex != -1 && cbOnWeekDay.SelectedIndex != -1)
                {
                    // The combos hold the enum names as strings. A stored None is not in them, so
                    // nothing is selected and None is kept.
                    recurrences = (ScheduleRunOnDayOccurences)Enum.Parse(typeof(ScheduleRunOnDayOccurences), cbOnRecurrence.SelectedValue.ToString());
                    weekDays = (ScheduleWeekDays)Enum.Parse(typeof(ScheduleWeekDays), cbOnWeekDay.SelectedValue.ToString());
                }
            }

            // Start combines the picker's date with the HH:MM masked text: characters 0-1 are
            // hours and 3-4 minutes, so "07:45" gives 07:45:00 on the chosen day.
            Int32 taskId = Int32.Parse(cbTask.SelectedValue.ToString());
            DateTime start = new DateTime(calStart.Value.Year, calStart.Value.Month, calStart.Value.Day, Int32.Parse(txtStart.Text.Substring(0, 2)), Int32.Parse(txtStart.Text.Substring(3, 2)), 0);
            DateTime finish;
            // Unchecked Expire stores DateTime.MaxValue, the marker SetData reads as "never
            // expires".
            if (chkFinish.Checked)
            {
                finish = calFinish.Value;
            }
            else 
            {
                finish = DateTime.MaxValue;
            }

            DateTime finishTime;
            TimeSpan repeatEvery;

            // The repeat box is read as hours and minutes, e.g. "01:30" gives an interval of 1 h
            // 30 min. The finish time is placed on a fixed date built from the year 2030 and
            // DateTime.MaxValue's month and day (31 December); SetData reads back only its
            // TimeOfDay.
            if (chkRepeat.Checked)
            {
                repeatEvery = new TimeSpan(0, Int32.Parse(txtRepeat.Text.Substring(0, 2)), Int32.Parse(txtRepeat.Text.Substring(3, 2)), 0);
                finishTime = new DateTime(2030, DateTime.MaxValue.Month, DateTime.MaxValue.Day, Int32.Parse(txtFinish.Text.Substring(0, 2)), Int32.Parse(txtFinish.Text.Substring(3, 2)), 0);
            }
            else 
            {
                // Without repeat, a zero interval and a MaxValue finish time are stored; SetData
                // reads the zero interval as "no repeat".
                repeatEvery = TimeSpan.Zero;
                finishTime = DateTime.MaxValue;
            }

            // A null _item means the dialog was opened for a new schedule, so an entry is added;
            // otherwise the loaded item is changed in place and saved with Update.
            if (_item == null)
            {
                _proxy.Scheduler.Add(taskId, types, calStart.Value, start, finish, finishTime, repeatEvery, weekDays, months, days, recurrences);
            }
            else 
            {
                _item.TaskId = taskId;
                _item.Types = types;
                _item.StartDateTime = start;
                _item.FinishDate = finish;
                _item.FinishTime = finishTime;
                _item.RepeatEvery = repeatEvery;
                _item.RunOnWeekDays = weekDays;
                _item.RunOnMonths = months;
                _item.RunOnDays = days;
                _item.RunOnDayOccurences = recurrences;
                _item.Update();
            }

            // Setting DialogResult closes the modal dialog and reports OK to the caller.
            DialogResult = DialogResult.OK;
        }

        #endregion
    }
}
