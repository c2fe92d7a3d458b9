/*
 * Tests the database-backed managers from end to end. Configuration values, task records with
 * their parameters, schedules and log entries are written through the shared Instance objects and
 * then read back through fresh lookups. Each test starts from Servers.Clear and adds tasks with
 * Servers.AddTask. Some tests edit tables directly with Servers.Sql to set up a stale setting or a
 * broken library path. Log checks go through Servers.WaitForLog, which returns the matching
 * DataRow.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using Xunit;

namespace Autorun.Tests
{
    /// <summary>
    /// Sharing the xUnit collection "Autorun" with EngineTests keeps these tests from running in
    /// parallel with the engine tests, which use the same singletons and database.
    /// </summary>
    [Collection("Autorun")]
    public class DatabaseTests
    {
        public DatabaseTests()
        {
            // xUnit builds a new instance for every test, so each test starts from the state
            // Servers.Clear leaves.
            Servers.Clear();
        }

        [Fact]
        public void ConfigurationIsSavedAndReadBack()
        {
            ConfigurationManagement.Instance.ThreadPoolSize = 3;
            ConfigurationManagement.Instance.MailTo = "ops@localhost";
            ConfigurationManagement.Instance.SendTaskReport = SendTaskReportModes.OnErrors;

            // A fresh ConfigurationManagement rather than Instance, so the assertions read what
            // was stored and not cached fields.
            ConfigurationManagement read = new ConfigurationManagement();
            Assert.Equal(3, read.ThreadPoolSize);
            Assert.Equal("ops@localhost", read.MailTo);
            Assert.Equal(SendTaskReportModes.OnErrors, read.SendTaskReport);

            // an empty value removes the row, and the default comes back
            ConfigurationManagement.Instance.MailTo = "";
            Assert.Equal("user@domain.com", new ConfigurationManagement().MailTo);
            // Puts MailTo back to the default just read, and sets the pool size and report mode to
            // fixed values, so later tests find the stored configuration in a known state.
            ConfigurationManagement.Instance.MailTo = "user@domain.com";
            ConfigurationManagement.Instance.ThreadPoolSize = 5;
            ConfigurationManagement.Instance.SendTaskReport = SendTaskReportModes.Never;
        }

        [Fact]
        public void TaskIsAddedVerifiedEditedAndRemoved()
        {
            TaskConfigurationItem task = Servers.AddTask("Samples.DebugTask");
            // A newly added DebugTask already has its DebugString parameter filled, with the class
            // name as its value.
            Assert.Equal("Samples.DebugTask", TaskConfigurationCollection.Instance.GetTaskInformation(task.Id).Parameters["DebugString"]);

            // Verify drops the settings that the class does not declare
            Servers.Sql("INSERT INTO tblConfig(fktskId, cfgKey, cfgValue) VALUES (" + task.Id + ", 'Stale', 'x')");
            // The Stale row was written straight into tblConfig, so the later Count of 1 shows
            // that Verify deleted it and kept DebugString.
            TaskConfigurationCollection.Instance.Verify(task.Id);
            Assert.Equal(1, TaskConfigurationCollection.Instance.GetTaskInformation(task.Id).Parameters.Count);

            TaskConfigurationItem edited = TaskConfigurationCollection.Instance.GetTaskInformation(task.Id);
            StringDictionary parameters = new StringDictionary();
            parameters.Add("DebugString", "edited value");
            // The undeclared "Unknown" key is passed on purpose; the Count of 1 after Update shows
            // it is not stored.
            parameters.Add("Unknown", "x");
            // Reading Parameters here loads them before Update; the second edit below uses an item
            // whose parameters were never read.
            Assert.Equal(1, edited.Parameters.Count);
            edited.Caption = "Edited";
            edited.Update(parameters);
            TaskConfigurationItem read = TaskConfigurationCollection.Instance.GetTaskInformation(task.Id);
            Assert.Equal("Edited", read.Caption);
            Assert.Equal("edited value", read.Parameters["DebugString"]);
            Assert.Equal(1, read.Parameters.Count);

            // an item whose parameters were never read saves them too
            parameters["DebugString"] = "second edit";
            // A fresh item that is updated at once, with no read of its Parameters first.
            TaskConfigurationCollection.Instance.GetTaskInformation(task.Id).Update(parameters);
            Assert.Equal("second edit", TaskConfigurationCollection.Instance.GetTaskInformation(task.Id).Parameters["DebugString"]);
            // a task whose library is gone verifies with its settings untouched
            Servers.Sql("UPDATE tblTask SET tskPath='/no/such/library.dll' WHERE tskId=" + task.Id);
            // With tskPath pointing at a missing file, Verify cannot load the class, and the
            // stored parameter must survive.
            TaskConfigurationCollection.Instance.Verify(task.Id);
            Assert.Equal("second edit", TaskConfigurationCollection.Instance.GetTaskInformation(task.Id).Parameters["DebugString"]);
            // a missing value is looked up as NULL
            Assert.Equal(" IS  NULL", SqlConvert.SqlStringOp((object)null));

            // a scheduled task is kept unless the removal is forced
            ScheduleManagement.Instance.Add(task.Id, ScheduleTypes.Daily, DateTime.Today, DateTime.Today, DateTime.MaxValue, DateTime.MaxValue, TimeSpan.Zero, 0, 0, 0, 0);
            // Items[0] is this task because Clear left no other; the daily schedule added above is
            // what makes IsUsed true.
            Assert.True(TaskConfigurationCollection.Instance.Items[0].IsUsed);
            // Without force the task stays listed while a schedule still refers to it.
            TaskConfigurationCollection.Instance.Remove(task.Id, false);
            Assert.Single(TaskConfigurationCollection.Instance.Items);
            TaskConfigurationCollection.Instance.Remove(task.Id, true);
            Assert.Empty(TaskConfigurationCollection.Instance.Items);
            // A forced removal also deletes the schedule that pointed at the task.
            Assert.Empty(ScheduleManagement.Instance.Items);
        }

        [Fact]
        public void ScheduleIsAddedReadUpdatedAndDeleted()
        {
            TaskConfigurationItem task = Servers.AddTask("Samples.ChainedTask");
            // Date and time come in separate arguments: 2026-01-02 supplies the start date and
            // 07:45 the start time, which are read back joined as 2026-01-02 07:45.
            int id = ScheduleManagement.Instance.Add(task.Id, ScheduleTypes.Weekly,
                new DateTime(2026, 1, 2), new DateTime(1, 1, 1, 7, 45, 0),
                new DateTime(2026, 3, 5, 10, 0, 0), new DateTime(2030, 12, 31, 18, 30, 0),
                TimeSpan.FromMinutes(90), ScheduleWeekDays.Monday | ScheduleWeekDays.Friday, ScheduleMonths.None, 0, ScheduleRunOnDayOccurences.None);

            ScheduleItem item = ScheduleManagement.Instance.Items[0];
            Assert.Equal(id, item.Id);
            Assert.Equal("Samples.ChainedTask", item.Caption);
            Assert.Equal(ScheduleTypes.Weekly, item.Types);
            Assert.Equal(new DateTime(2026, 1, 2, 7, 45, 0), item.StartDateTime);
            // The finish date keeps only its day: 2026-03-05 10:00 is read back as 2026-03-05
            // 23:59:59, the end of that day.
            Assert.Equal(new DateTime(2026, 3, 5, 23, 59, 59), item.FinishDate);
            // The finish time, unlike the finish date, is read back unchanged, its date part
            // included.
            Assert.Equal(new DateTime(2030, 12, 31, 18, 30, 0), item.FinishTime);
            Assert.Equal(TimeSpan.FromMinutes(90), item.RepeatEvery);
            Assert.Equal(ScheduleWeekDays.Monday | ScheduleWeekDays.Friday, item.RunOnWeekDays);

            item = ScheduleManagement.Instance.GetScheduleInformation(id);
            item.Types = ScheduleTypes.Monthly;
            item.RunOnMonths = ScheduleMonths.Jan | ScheduleMonths.Dec;
            // Day bits 0 to 2 set, which DayRange prints as days 1 to 3.
            item.RunOnDays = 0x7;
            item.RepeatEvery = TimeSpan.Zero;
            item.FinishTime = DateTime.MaxValue;
            item.Update();
            item = ScheduleManagement.Instance.GetScheduleInformation(id);
            Assert.Equal(ScheduleTypes.Monthly, item.Types);
            Assert.Equal(ScheduleMonths.Jan | ScheduleMonths.Dec, item.RunOnMonths);
            Assert.Equal("1-3", new DayRange(item.RunOnDays).ToString());
            Assert.Equal(DateTime.MaxValue, item.FinishTime);

            ScheduleManagement.Instance.Delete(id);
            // Asking for a deleted id yields an item whose Id is 0; no exception is thrown.
            Assert.Equal(0, ScheduleManagement.Instance.GetScheduleInformation(id).Id);
        }

        [Fact]
        public void LogEntriesAreWrittenCountedListedAndCleared()
        {
            LogManagement.Instance.AddEntry(SeverityLevels.Info, "first", null);
            LogManagement.Instance.AddEntry(SeverityLevels.Warning, "second", "some data");
            LogManagement.Instance.AddEntry(SeverityLevels.Warning, "third", null);

            Assert.Equal(3, LogManagement.Instance.LogEntriesCount);
            // LogEntries is a DataTable, so its row count must agree with LogEntriesCount.
            Assert.Equal(3, LogManagement.Instance.LogEntries.Rows.Count);
            DataRow second = Servers.WaitForLog("second");
            // The row carries a readable severity caption; Info is shown as "Information".
            Assert.Equal("Warning", second["logSeverityCaption"]);
            Assert.Equal("some data", second["logData"]);
            Assert.Equal("Information", Servers.WaitForLog("first")["logSeverityCaption"]);

            // Clearing at Warning deletes both warnings and keeps the Info entry, which leaves 1.
            LogManagement.Instance.ClearLog(SeverityLevels.Warning);
            Assert.Equal(1, LogManagement.Instance.LogEntriesCount);
            LogManagement.Instance.ClearLog();
            Assert.Equal(0, LogManagement.Instance.LogEntriesCount);
        }
    }
}
