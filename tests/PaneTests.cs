/*
 * Exercises each manager pane and dialog against the in-process ServerManagement: the
 * configuration grid, the Tasks pane's New, Run, Verify and Delete, the schedule dialog for each
 * schedule type, the Schedules and Log panes, the dashboard with a live task, and the About box.
 * Show opens a pane as the explorer would and finds it in the window. Modal dialogs are answered
 * through Ui.Answer with their form type and an action that fills them; modeless ones are created,
 * filled by control name and confirmed with their OK button. Results are read back from the
 * server's configuration and scheduler, not only from the controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Autorun.Tests
{
    [Collection("Autorun")]
    public class PaneTests : IDisposable
    {
        readonly MainForm window;
        /// <summary>
        /// The same singleton object is handed to each pane through ShowPaneEventArgs, so what a
        /// pane saves is read back from it.
        /// </summary>
        readonly ServerManagement server = ServerManagement.Instance;

        public PaneTests()
        {
            Servers.Clear();
            window = new MainForm();
            window.Show();
        }

        public void Dispose()
        {
            // Dialogs shown with Show stay open after a test; the forms are copied first because
            // closing a form removes it from OpenForms while it is being enumerated.
            foreach (Form form in new System.Collections.ArrayList(Application.OpenForms))
                form.Close();
            window.Dispose();
        }

        T Show<T>() where T : PaneBase
        {
            window.ShowPane(typeof(T), new ShowPaneEventArgs(server));
            return Ui.Find<T>(window);
        }

        static T Control<T>(Control root, string name) where T : Control
        {
            // Searches all nested controls; when no control has the name, indexing the empty
            // result throws, failing the test at that line.
            return (T)root.Controls.Find(name, true)[0];
        }

        [Fact]
        public void ConfigurationPaneSavesTheGridsEdits()
        {
            PropertyGrid grid = Ui.Find<PropertyGrid>(Show<PaneServer>());
            GridItem root = grid.SelectedGridItem;
            // SelectedGridItem can be any item, so the walk climbs to the root whose children are
            // the categories.
            while (root.Parent != null)
                root = root.Parent;
            GridItem sleepTime = null;
            foreach (GridItem category in root.GridItems)
                foreach (GridItem item in category.GridItems)
                    if (item.Label == "SleepTime")
                        sleepTime = item;
            Assert.Equal("Service Information", sleepTime.Parent.Label);

            // Setting the value through the descriptor is the same path a grid edit takes.
            sleepTime.PropertyDescriptor.SetValue(grid.SelectedObject, 2);
            // A fresh ConfigurationManagement reads the stored value, so this shows the edit was
            // saved and not only held in memory.
            Assert.Equal(2, new ConfigurationManagement().SleepTime);
            // Puts the shared singleton back to 1 for the tests that follow.
            ConfigurationManagement.Instance.SleepTime = 1;
        }

        [Fact]
        public void NewTaskIsFoundInTheServersFoldersConfiguredAndScheduled()
        {
            ListView list = Ui.Find<ListView>(Show<PaneTasks>());
            int classes = 0;
            Func<string> browse = Ui.Answer("OK", typeof(BrowseFileDialog), form =>
            {
                TreeNodeCollection nodes = Control<TreeView>(form, "tvFolder").Nodes;
                string path = "/";
                TreeNode node = null;
                // The folder ends with '/' and is split into its parts, each tree node being keyed
                // by its full path: for "/a/b/" the keys looked up are "/a" and then "/a/b", each
                // expanded before its children are read.
                foreach (string part in Servers.Folder.TrimEnd('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    path = Path.Combine(path, part);
                    node = nodes[path];
                    node.Expand();
                    nodes = node.Nodes;
                }
                node.TreeView.SelectedNode = node;
                ListView files = Control<ListView>(form, "lstFile");
                // The number of classes listed in the folder, checked against 5 after the dialogs
                // close.
                classes = files.Items.Count;
                foreach (ListViewItem item in files.Items)
                    item.Selected = item.Text == "Samples.ShellExecute";
            });
            Func<string> task = Ui.Answer("OK", typeof(TaskDialog), form =>
            {
                Control<TextBox>(form, "txtCaption").Text = "Shell";
                object parameters = Control<PropertyGrid>(form, "myProperties").SelectedObject;
                TypeDescriptor.GetProperties(parameters)["filename"].SetValue(parameters, "/bin/true");
            });
            Func<string> schedule = Ui.Answer("OK", typeof(ScheduleDialog), form => Control<RadioButton>(form, "optDaily").Checked = true);
            // New opens its three dialogs in turn: the file browser, the task dialog, then the
            // schedule dialog, so the answers are prepared first and awaited in that order.
            list.ContextMenuStrip.Items["mnuNew"].PerformClick();
            browse();
            task();
            schedule();

            Assert.Equal(5, classes);
            Assert.Equal("Shell", list.Items[0].Text);
            TaskConfigurationItem read = server.Configuration.Tasks.GetTaskInformation((int)list.Items[0].Tag);
            // The stored path is the folder joined to the lower-case "samples.dll".
            Assert.Equal(Path.Combine(Servers.Folder.TrimEnd('/'), "samples.dll"), read.Path);
            Assert.Equal("/bin/true", read.Parameters["FileName"]);
            Assert.Equal(ScheduleTypes.Daily, server.Scheduler.Items[0].Types);
        }

        [Fact]
        public void TasksPaneRunsVerifiesAndDeletes()
        {
            Servers.AddTask("Samples.ChainedTask");
            ListView list = Ui.Find<ListView>(Show<PaneTasks>());
            list.Items[0].Selected = true;
            ContextMenuStrip menu = list.ContextMenuStrip;

            menu.Items["mnuRun"].PerformClick();
            // Nothing is started in this test, so Run only queues the task and it stays waiting.
            Assert.Equal(1, server.Scheduler.WaitingTasksCount);

            Func<string> dialog = Ui.Answer("Cancel", typeof(TaskDialog));
            menu.Items["mnuVerify"].PerformClick();
            // The Verify dialog's text, read before Cancel closes it, names the task's class.
            Assert.Contains("Samples.ChainedTask", dialog());

            // a parameter name that is no property name: the caption is still saved
            Servers.Sql("INSERT INTO tblConfig(fktskId, cfgKey, cfgValue) VALUES (" + list.Items[0].Tag + ", 'bad-name', 'x')");
            Func<string> box = Ui.Answer("OK");
            TaskDialog edit = new TaskDialog();
            edit.SetData(server, (int)list.Items[0].Tag);
            // SetData itself shows the box, before the dialog is even shown.
            Assert.Contains("'bad-name' is not a valid property name", box());
            edit.Show();
            Control<TextBox>(edit, "txtCaption").Text = "Renamed";
            Control<Button>(edit, "btOK").PerformClick();
            Assert.Equal(DialogResult.OK, edit.DialogResult);
            // The bad parameter does not stop OK from saving the new caption.
            Assert.Equal("Renamed", server.Configuration.Tasks.GetTaskInformation((int)list.Items[0].Tag).Caption);

            // No removes a task only when nothing uses it
            ScheduleManagement.Instance.Add((int)list.Items[0].Tag, ScheduleTypes.Inactive, DateTime.Today, DateTime.Today, DateTime.MaxValue, DateTime.MaxValue, TimeSpan.Zero, 0, 0, 0, 0);
            box = Ui.Answer("No");
            menu.Items["mnuDelete"].PerformClick();
            box();
            // After No the task is still listed.
            Assert.Equal(1, list.Items.Count);
            list.Items[0].Selected = true;
            box = Ui.Answer("Yes");
            menu.Items["mnuDelete"].PerformClick();
            box();
            Assert.Equal(0, list.Items.Count);
        }

        /// <summary>
        /// With a task item the dialog starts a new schedule for it; otherwise it loads the
        /// schedule with that id. It is shown modeless so controls can be set and OK clicked.
        /// </summary>
        ScheduleDialog OpenSchedule(int id, TaskConfigurationItem task = null)
        {
            ScheduleDialog dialog = new ScheduleDialog();
            if (task != null)
                dialog.SetData(server, task);
            else
                dialog.SetData(server, id);
            dialog.Show();
            return dialog;
        }

        [Fact]
        public void ScheduleDialogSavesEveryTypeAndReportsItsErrors()
        {
            TaskConfigurationItem task = Servers.AddTask("Samples.DebugTask");
            // The id is ignored because a task is given.
            ScheduleDialog dialog = OpenSchedule(0, task);
            Control<RadioButton>(dialog, "optWeekly").Checked = true;
            Control<DateTimePicker>(dialog, "calStart").Value = new DateTime(2026, 1, 2);
            Control<MaskedTextBox>(dialog, "txtStart").Text = "07:45";
            Control<CheckBox>(dialog, "chkRepeat").Checked = true;
            Control<MaskedTextBox>(dialog, "txtRepeat").Text = "01:30";
            Control<MaskedTextBox>(dialog, "txtFinish").Text = "18:00";
            Control<CheckBox>(dialog, "chkMo").Checked = true;
            Control<CheckBox>(dialog, "chkFr").Checked = true;
            Control<Button>(dialog, "btOK").PerformClick();
            Assert.Equal(DialogResult.OK, dialog.DialogResult);

            ScheduleItem item = server.Scheduler.Items[0];
            Assert.Equal(ScheduleTypes.Weekly, item.Types);
            // The start date and the start time field combine: 2 January 2026 with "07:45" gives
            // 2026-01-02 07:45:00, and "01:30" gives a repeat of one hour thirty.
            Assert.Equal(new DateTime(2026, 1, 2, 7, 45, 0), item.StartDateTime);
            Assert.Equal(new TimeSpan(1, 30, 0), item.RepeatEvery);
            Assert.Equal(new TimeSpan(18, 0, 0), item.FinishTime.TimeOfDay);
            // Each checked day adds its flag, so Monday and Friday combine into one value.
            Assert.Equal(ScheduleWeekDays.Monday | ScheduleWeekDays.Friday, item.RunOnWeekDays);

            dialog = OpenSchedule(item.Id);
            Assert.True(Control<RadioButton>(dialog, "optWeekly").Checked);
            Assert.True(Control<CheckBox>(dialog, "chkFr").Checked);
            // Reopening the schedule fills the controls back from what was saved.
            Assert.Equal("01:30", Control<MaskedTextBox>(dialog, "txtRepeat").Text);
            Control<RadioButton>(dialog, "optMonthly").Checked = true;
            Control<CheckBox>(dialog, "chkJan").Checked = true;
            Control<CheckBox>(dialog, "chkDec").Checked = true;
            Control<RadioButton>(dialog, "optDays").Checked = true;
            Control<TextBox>(dialog, "txtDays").Text = "1-5";
            Control<CheckBox>(dialog, "chkFinish").Checked = true;
            Control<DateTimePicker>(dialog, "calFinish").Value = new DateTime(2026, 3, 5);
            Control<Button>(dialog, "btOK").PerformClick();

            item = server.Scheduler.GetScheduleInformation(item.Id);
            Assert.Equal(ScheduleTypes.Monthly, item.Types);
            Assert.Equal(ScheduleMonths.Jan | ScheduleMonths.Dec, item.RunOnMonths);
            // The range "1-5" sets one bit for each day, day 1 being the lowest: 1+2+4+8+16 = 31 =
            // 0x1F.
            Assert.Equal(0x1F, item.RunOnDays);
            // Choosing days of the month clears the week days kept from the weekly setup.
            Assert.Equal(ScheduleWeekDays.None, item.RunOnWeekDays);
            // The finish date is saved at the last second of the chosen day.
            Assert.Equal(new DateTime(2026, 3, 5, 23, 59, 59), item.FinishDate);

            // reopened, the day range reads as it was typed; errors keep the dialog open
            dialog = OpenSchedule(item.Id);
            TextBox days = Control<TextBox>(dialog, "txtDays");
            Assert.Equal("1-5", days.Text);
            days.Text = "40";
            Func<string> box = Ui.Answer("OK");
            Control<Button>(dialog, "btOK").PerformClick();
            // A day of 40 is refused with a box, and the dialog stays open.
            Assert.Contains("The day range is not valid", box());
            days.Text = "1-5";
            // 31 December 2025 lies before the start date, 2 January 2026.
            Control<DateTimePicker>(dialog, "calFinish").Value = new DateTime(2025, 12, 31);
            box = Ui.Answer("OK");
            Control<Button>(dialog, "btOK").PerformClick();
            Assert.Contains("The finish date should be greater than the start date", box());
            // After both errors the dialog has not been closed.
            Assert.Equal(DialogResult.None, dialog.DialogResult);

            foreach (ScheduleTypes type in new[] { ScheduleTypes.Inactive, ScheduleTypes.Startup, ScheduleTypes.Shutdown, ScheduleTypes.Daily })
            {
                dialog = OpenSchedule(item.Id);
                // The radio buttons are named "opt" plus the enum name, e.g. optStartup.
                Control<RadioButton>(dialog, "opt" + type).Checked = true;
                Control<Button>(dialog, "btOK").PerformClick();
                Assert.Equal(type, server.Scheduler.GetScheduleInformation(item.Id).Types);
            }

            // a monthly schedule on the second Tuesday keeps its day through the dialog
            int on = server.Scheduler.Add(task.Id, ScheduleTypes.Monthly, DateTime.Today, DateTime.Today, DateTime.MaxValue, DateTime.MaxValue, TimeSpan.Zero, ScheduleWeekDays.Tuesday, ScheduleMonths.Jan, 0, ScheduleRunOnDayOccurences.Second);
            dialog = OpenSchedule(on);
            Assert.Equal("Second", Control<ComboBox>(dialog, "cbOnRecurrence").Text);
            Control<Button>(dialog, "btOK").PerformClick();
            item = server.Scheduler.GetScheduleInformation(on);
            Assert.Equal(ScheduleRunOnDayOccurences.Second, item.RunOnDayOccurences);
            Assert.Equal(ScheduleWeekDays.Tuesday, item.RunOnWeekDays);
            // one with no day selects nothing in the combos, and saves as it was
            dialog = OpenSchedule(server.Scheduler.Add(task.Id, ScheduleTypes.Monthly, DateTime.Today, DateTime.Today, DateTime.MaxValue, DateTime.MaxValue, TimeSpan.Zero, 0, ScheduleMonths.Jan, 0, 0));
            Control<Button>(dialog, "btOK").PerformClick();
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
        }

        [Fact]
        public void SchedulesPaneGroupsAndDeletes()
        {
            int task = Servers.AddTask("Samples.DebugTask").Id;
            server.Scheduler.Add(task, ScheduleTypes.Startup, DateTime.Today, DateTime.Today, DateTime.MaxValue, DateTime.MaxValue, TimeSpan.Zero, 0, 0, 0, 0);
            server.Scheduler.Add(task, ScheduleTypes.Monthly, DateTime.Today, DateTime.Today, DateTime.MaxValue, DateTime.MaxValue, TimeSpan.Zero, 0, 0, 0, 0);
            ListView list = Ui.Find<ListView>(Show<PaneSchedules>());
            // The Startup schedule comes first, in its own group, ahead of the Monthly one.
            Assert.Equal("Startup tasks", list.Items[0].Group.Header);
            Assert.Equal("Monthly tasks", list.Items[1].Group.Header);

            list.Items[0].Selected = true;
            Func<string> box = Ui.Answer("Yes");
            list.ContextMenuStrip.Items["mnuDelete"].PerformClick();
            box();
            Assert.Equal(1, list.Items.Count);
            // Delete removes the schedule from the scheduler as well as from the list.
            Assert.Single(server.Scheduler.Items);
        }

        [Fact]
        public void LogPaneGroupsHighlightsShowsAndClears()
        {
            TaskContext context = new TaskContext(0, 0, null, null, null, "x", DateTime.Now, null);
            // Both task entries share one context; the third entry has none.
            LogManagement.Instance.AddEntry(context, SeverityLevels.Warning, "warned", "line one\nline two");
            LogManagement.Instance.AddEntry(context, SeverityLevels.Error, "failed", null);
            LogManagement.Instance.AddEntry(SeverityLevels.Info, "other", null);
            PaneLog pane = Show<PaneLog>();
            ListView list = Ui.Find<ListView>(pane);
            Assert.Equal(3, list.Items.Count);

            list.ContextMenuStrip = pane.ContextMenuStrip;
            pane.ContextMenuStrip.Items["mnuGroup"].PerformClick();
            Assert.True(list.ShowGroups);
            // Selecting the warning highlights every entry that shares its context, so the error
            // entry turns Thistle too, while the entry with no context keeps the list's colour.
            foreach (ListViewItem item in list.Items)
                if (item.SubItems[5].Text == "warned")
                    item.Selected = true;
            foreach (ListViewItem item in list.Items)
                Assert.Equal(item.SubItems[5].Text == "other" ? list.BackColor : Color.Thistle, item.BackColor);

            Func<string> detail = Ui.Answer("Close", typeof(LogDialog));
            pane.ContextMenuStrip.Items["mnuDetail"].PerformClick();
            string seen = detail();
            Assert.Contains("warned", seen);
            // The data's "\n" shows as Environment.NewLine in the detail dialog, which also names
            // the context's key.
            Assert.Contains("line one" + Environment.NewLine + "line two", seen);
            Assert.Contains(context.Key, seen);

            pane.ContextMenuStrip.Items["mnuClearWarning"].PerformClick();
            // Clear warnings removes only the one warning, leaving 2 of the 3 entries.
            Assert.Equal(2, list.Items.Count);
            Func<string> box = Ui.Answer("Yes");
            pane.ContextMenuStrip.Items["mnuClearAll"].PerformClick();
            box();
            Assert.Equal(0, list.Items.Count);
        }

        [Fact]
        public void DashboardFollowsTheEngineAndKillsATask()
        {
            int shell = Servers.AddTask("Samples.ShellExecute").Id;
            // A thirty-second sleep keeps the task running long enough to be seen and killed.
            Servers.SetParameters(shell, "FileName", "/bin/sleep", "Arguments", "30");
            ServiceManagement.Instance.Start();
            try
            {
                ServerDashboard dashboard = Show<ServerDashboard>();
                ScheduleManagement.Instance.PlanTask(shell);
                // Waits until the task's process is actually running, so the kill meets a live
                // process.
                Servers.WaitUntil(() => ServiceManagement.Instance.RunningTaskCount == 1 && ServiceManagement.Instance.RunningTasks.Values[0].Task.Status == TaskStatuses.Process);
                ContextMenuStrip menu = dashboard.ContextMenuStrip;
                menu.Items["mnuRefresh"].PerformClick();
                Assert.Equal("1/5", Control<Label>(dashboard, "lblRunningCount").Text);
                ListView tasks = Control<ListView>(dashboard, "myTasks");
                Assert.Equal("Samples.ShellExecute", tasks.Items[0].Text);

                tasks.Items[0].Selected = true;
                Func<string> box = Ui.Answer("Yes");
                menu.Items["mnuKill"].PerformClick();
                box();
                // The kill ends the run and the log records its exit code; the refreshed list is
                // then empty.
                Servers.WaitForLog("stopped with exit code -2147483648");
                menu.Items["mnuRefresh"].PerformClick();
                Assert.Equal(0, tasks.Items.Count);
            }
            finally
            {
                ServiceManagement.Instance.Stop();
            }
        }

        [Fact]
        public void AboutDialogShowsTheSplash()
        {
            // A null answer presses no button; the returned text is compared whole with the
            // dialog's title.
            Func<string> about = Ui.Answer(null, typeof(AboutDialog));
            ((ToolStripMenuItem)window.MainMenuStrip.Items[1]).DropDownItems[0].PerformClick();
            Assert.Equal("About Autorun...", about());
        }
    }
}
