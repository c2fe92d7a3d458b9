/*
 * Drives the scheduling and execution engine through the sample task library. Planning is checked
 * by counting the runs BuildPlanning queues for a spread of schedules. Execution is checked by
 * starting ServiceManagement, queuing a task with PlanTask and waiting for its log messages. Every
 * test that starts the service stops it in a finally block, because the service is a shared
 * singleton. The library test builds assemblies at run time in a temporary folder.
 */
using System;
using System.IO;
using Xunit;

namespace Autorun.Tests
{
    [Collection("Autorun")]
    public class EngineTests
    {
        public EngineTests()
        {
            Servers.Clear();
        }

        [Fact]
        public void PlanningHoldsExactlyTheDueRuns()
        {
            int task = Servers.AddTask("Samples.ChainedTask").Id;
            DateTime today = DateTime.Today, yesterday = today.AddDays(-1), none = DateTime.MaxValue;
            // Maps DayOfWeek, which counts from Sunday as 0, to a Monday-first bit: on a Wednesday
            // (3), (3+6)%7 = 2, the third bit; Sunday lands on the seventh bit.
            ScheduleWeekDays todayBit = (ScheduleWeekDays)(1 << (((int)today.DayOfWeek + 6) % 7));
            // The bit after todayBit in the same Monday-first order: on a Wednesday, (3+7)%7 = 3,
            // Thursday's bit, so this weekly schedule must not fire today.
            ScheduleWeekDays otherDay = (ScheduleWeekDays)(1 << (((int)today.DayOfWeek + 7) % 7));
            // Month bits start at January as bit 0; in March, 1 << 2.
            ScheduleMonths thisMonth = (ScheduleMonths)(1 << (today.Month - 1));
            DayRange aroundToday, lastDay;
            // Yesterday and today as a day range; on the 1st, Math.Max turns it into "1-1".
            DayRange.TryParse(string.Format("{0}-{1}", Math.Max(1, today.Day - 1), today.Day), out aroundToday);
            DayRange.TryParse("32", out lastDay);
            // The lastDay schedule below is expected to be due only when tomorrow falls in another
            // month, which this flag captures.
            bool isLastDay = today.AddDays(1).Month != today.Month;
            ScheduleManagement s = ScheduleManagement.Instance;

            // every hour from 00:00 to 05:00, passed runs included
            s.Add(task, ScheduleTypes.Daily, yesterday, today, none, today.AddHours(5), TimeSpan.FromHours(1), 0, 0, 0, 0);
            // expired yesterday
            s.Add(task, ScheduleTypes.Daily, yesterday.AddDays(-1), today, yesterday, none, TimeSpan.Zero, 0, 0, 0, 0);
            s.Add(task, ScheduleTypes.Weekly, yesterday, today, none, none, TimeSpan.Zero, todayBit, 0, 0, 0);
            s.Add(task, ScheduleTypes.Weekly, yesterday, today, none, none, TimeSpan.Zero, otherDay, 0, 0, 0);
            s.Add(task, ScheduleTypes.Monthly, yesterday, today, none, none, TimeSpan.Zero, 0, thisMonth, aroundToday.RawValue, 0);
            s.Add(task, ScheduleTypes.Monthly, yesterday, today, none, none, TimeSpan.Zero, 0, thisMonth, lastDay.RawValue, 0);
            // XOR with 0xFFF sets the other eleven month bits and clears this month's, so the
            // schedule must not be due.
            s.Add(task, ScheduleTypes.Monthly, yesterday, today, none, none, TimeSpan.Zero, 0, (ScheduleMonths)((int)thisMonth ^ 0xFFF), aroundToday.RawValue, 0);
            s.Add(task, ScheduleTypes.Startup, yesterday, today, none, none, TimeSpan.Zero, 0, 0, 0, 0);
            s.Add(task, ScheduleTypes.Shutdown, yesterday, today, none, none, TimeSpan.Zero, 0, 0, 0, 0);
            s.Add(task, ScheduleTypes.Inactive, yesterday, today, none, none, TimeSpan.Zero, 0, 0, 0, 0);
            // starts tomorrow
            s.Add(task, ScheduleTypes.Daily, today.AddDays(1), today, none, none, TimeSpan.Zero, 0, 0, 0, 0);
            // starts today, later in the day
            DateTime tonight = today.AddHours(23).AddMinutes(59);
            s.Add(task, ScheduleTypes.Daily, today, tonight, none, none, TimeSpan.Zero, 0, 0, 0, 0);

            s.BuildPlanning();

            // Six hourly runs from 00:00 to 05:00, the matching weekly and monthly entries, the
            // last-day entry only on a month's last day, and by elimination the startup entry and
            // the 23:59 run; the shutdown entry is counted apart below.
            Assert.Equal(6 + 1 + 1 + (isLastDay ? 1 : 0) + 1 + 1, s.WaitingTasksCount);
            Assert.Contains(s.WaitingTasks.Values, context => context.PlannedOn == tonight);
            Assert.Equal(1, s.WaitingTasksOnShutdownCount);
            // BuildPlanning records the day it planned for.
            Assert.Equal(today.Day, s.LastPlannedDay);
            // Building the planning alone is expected to leave NextTask at DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, s.NextTask);
        }

        [Fact]
        public void RunNowChainsDebugTaskToChainedTask()
        {
            int debug = Servers.AddTask("Samples.DebugTask").Id;
            int chained = Servers.AddTask("Samples.ChainedTask").Id;
            // PlanTask only queues the run; the service must be running for the queued task to
            // execute.
            ServiceManagement.Instance.Start();
            try
            {
                ScheduleManagement.Instance.PlanTask(debug);
                Servers.WaitForLog("Post-Processing Samples.DebugTask");
                Servers.WaitForLog("Post-processing (ChainedParameter := This value has been set)");
                // The first two messages come from DebugTask and from the ChainedTask it hands its
                // parameter to.
                Servers.WaitForLog("Chaining with new task");

                ScheduleManagement.Instance.PlanTask(chained);
                // Run on its own, ChainedTask sees no value from a predecessor and logs its
                // UnchainedValue instead.
                Servers.WaitForLog("Post-processing (ChainedParameter := UnchainedValue)");
            }
            finally
            {
                ServiceManagement.Instance.Stop();
            }
        }

        [Fact]
        public void ShellExecuteStartsTheProgramOrLogsTheMissingFile()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            int shell = Servers.AddTask("Samples.ShellExecute").Id;
            // SetParameters takes key and value pairs; the shell writes "started" to a temporary
            // file whose content proves the program ran.
            Servers.SetParameters(shell, "FileName", "/bin/sh", "Arguments", "-c \"echo started > " + file + "\"");
            ServiceManagement.Instance.Start();
            try
            {
                ScheduleManagement.Instance.PlanTask(shell);
                Servers.WaitForLog("stopped with exit code 0");
                Assert.Equal("started", File.ReadAllText(file).Trim());

                Servers.SetParameters(shell, "FileName", "/no/such/program");
                ScheduleManagement.Instance.PlanTask(shell);
                // A program that does not exist is logged at Error severity, which the row stores
                // as a byte.
                Assert.Equal((byte)SeverityLevels.Error, Servers.WaitForLog("Application '/no/such/program' has not been found")["logSeverity"]);
            }
            finally
            {
                ServiceManagement.Instance.Stop();
                File.Delete(file);
            }
        }

        [Fact]
        public void KillStopsARunningTaskAndStopRunsTheShutdownTasks()
        {
            int shell = Servers.AddTask("Samples.ShellExecute").Id;
            // A 30 second sleep keeps the task running long enough for KillTask to reach it.
            Servers.SetParameters(shell, "FileName", "/bin/sleep", "Arguments", "30");
            int chained = Servers.AddTask("Samples.ChainedTask").Id;
            // a shutdown task whose library is gone comes first, and the next one still runs
            int missing = Servers.AddTask("Samples.DebugTask").Id;
            Servers.Sql("UPDATE tblTask SET tskPath='/no/such/library.dll' WHERE tskId=" + missing);
            ScheduleManagement.Instance.Add(missing, ScheduleTypes.Shutdown, DateTime.Today.AddDays(-1), DateTime.Today, DateTime.MaxValue, DateTime.MaxValue, TimeSpan.Zero, 0, 0, 0, 0);
            ScheduleManagement.Instance.Add(chained, ScheduleTypes.Shutdown, DateTime.Today.AddDays(-1), DateTime.Today, DateTime.MaxValue, DateTime.MaxValue, TimeSpan.Zero, 0, 0, 0, 0);
            ServiceManagement.Instance.Start();
            try
            {
                ScheduleManagement.Instance.PlanTask(shell);
                // a stop that comes before Process ends the task well instead
                Servers.WaitUntil(() => ServiceManagement.Instance.RunningTaskCount == 1 && ServiceManagement.Instance.RunningTasks.Values[0].Task.Status == TaskStatuses.Process);

                ServiceManagement.Instance.KillTask(ServiceManagement.Instance.RunningTasks.Keys[0]);
                // A killed task reports an exit code of int.MinValue, and the running list is
                // empty afterwards.
                Servers.WaitForLog("stopped with exit code -2147483648");
                Assert.Equal(0, ServiceManagement.Instance.RunningTaskCount);
            }
            finally
            {
                ServiceManagement.Instance.Stop();
            }
            // Awaited after the finally block because Stop runs the shutdown schedules, first the
            // one with the missing library and then ChainedTask.
            Servers.WaitForLog("The specified library cannot be found");
            Servers.WaitForLog("Post-processing (ChainedParameter := UnchainedValue)");
        }

        [Fact]
        public void TasksAreListedBesideALibraryWhoseTypesCannotLoad()
        {
            // a.dll has a class whose base class lies in base.dll, which is elsewhere
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "elsewhere"));
            // base.dll is compiled into the "elsewhere" subfolder and a.dll is compiled against
            // it, so Derived compiles but its base type cannot be found beside a.dll when loaded.
            Microsoft.CSharp.CSharpCodeProvider compiler = new Microsoft.CSharp.CSharpCodeProvider();
            System.CodeDom.Compiler.CompilerParameters options = new System.CodeDom.Compiler.CompilerParameters();
            options.OutputAssembly = Path.Combine(folder, "elsewhere", "base.dll");
            compiler.CompileAssemblyFromSource(options, "public class Base { }");
            options = new System.CodeDom.Compiler.CompilerParameters(new[] { Path.Combine(folder, "elsewhere", "base.dll") }, Path.Combine(folder, "a.dll"));
            Assert.Empty(compiler.CompileAssemblyFromSource(options, "public class Derived : Base { }").Errors);
            File.Copy(Path.Combine(Servers.Folder, "samples.dll"), Path.Combine(folder, "samples.dll"));

            // The folder holds a.dll next to a copy of samples.dll; five entries are expected
            // despite the type that fails to load in a.dll.
            Assert.Equal(5, IOAccessManagement.Instance.GetFiles(folder).Count);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void StressTestRunsToItsEndOrToALoggedFailure()
        {
            int stress = Servers.AddTask("Samples.StressTest").Id;
            ServiceManagement.Instance.Start();
            try
            {
                ScheduleManagement.Instance.PlanTask(stress);
                // The 90 passed here allows a longer wait than the default, since the stress test
                // runs for some time.
                string message = (string)Servers.WaitForLog("stopped with exit code", 90)["logMessage"];
                // Any exit code other than 0 is accepted only if an "Exception during" message was
                // logged with it.
                if (!message.EndsWith(" 0"))
                    Assert.Contains("Exception during", (string)Servers.WaitForLog("stopped with exit code")["logData"]);
            }
            finally
            {
                ServiceManagement.Instance.Stop();
            }
        }
    }
}
