using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Autorun
{
    /// <summary>
    /// Implements schedule management capabilities.
    /// This class cannot be inherited.
    /// </summary>
    [Serializable]
    public sealed class ScheduleManagement : MarshalByRefObject
    {
        #region "Singleton"
        private static ScheduleManagement _instance = new ScheduleManagement();

        public static ScheduleManagement Instance
        {
            get { return _instance; }
        }
        #endregion

        #region "Constructor/Implementation"
        private ScheduleManagement()
        {
            sysWaitingTasks = new SortedList<string, TaskContext>();
            sysWaitingTasksOnShutdown = new Queue<TaskContext>();
            sysLastPlannedDay = 0;
        }
        #endregion
        #region "Private attributes"
        /// <summary>
        /// Day of the month (1 to 31) of the last planning. 0 means no planning since start or
        /// reset; startup and shutdown tasks are planned only then.
        /// </summary>
        private int sysLastPlannedDay;
        /// <summary>
        /// NextTask takes Values[0] as the earliest task, so TaskContext.Key must sort in the same
        /// order as PlannedOn. SortedList.Add throws on a key already present.
        /// </summary>
        private SortedList<string, TaskContext> sysWaitingTasks;
        private Queue<TaskContext> sysWaitingTasksOnShutdown;
        private int _waitingTasksCountMax;
        private int _waitingTasksOnShutdownCountMax;
        #endregion

        #region "Public Properties"

        /// <summary>
        /// Read from the database on every access. Schedules whose task row is missing are left out
        /// by the join.
        /// </summary>
        public List<ScheduleItem> Items
        {
            get
            {
                List<ScheduleItem> schedules = new List<ScheduleItem>();
                string query = "SELECT * FROM tblSchedule, tblTask WHERE tskId=fktskId";
                DataTable table = ExecuteDataTable(query);
                foreach (DataRow row in table.Rows)
                    schedules.Add(new ScheduleItem(row));
                return schedules;
            }
        }
        #endregion

        #region "Internal Properties"
        /// <summary>
        /// Property to access items of 'sysWaitingTasks'. Only accessible within the same
        /// namespace. This Property is created to let other classes
        /// (such as ServiceManagement) access ONLY 'TaskContext'
        /// information, leaving the sorting responsability to the relevant methods of this class.
        /// </summary>
        internal SortedList<string, TaskContext> WaitingTasks
        {
            get
            {
                return sysWaitingTasks;
            }
        }
        /// <summary>
        /// Property to access items of 'sysWaitingTasksOnShutdown'. Only accessible within the same
        /// namespace.
        /// </summary>
        internal Queue<TaskContext> WaitingTasksOnShutdown
        {
            get
            {
                return sysWaitingTasksOnShutdown;
            }
        }
        #endregion

        #region "Public Properties"
        /// <summary>
        /// Gets the identifier of the day a planning was last done.
        /// </summary>
        public int LastPlannedDay
        {
            get
            {
                return sysLastPlannedDay;
            }
        }
        /// <summary>
        /// Gets the number of tasks actually waiting to be processed by the next run of the main loop.
        /// </summary>
        public int WaitingTasksCount
        {
            get { return sysWaitingTasks.Count; }
        }
        /// <summary>
        /// Gets the number of tasks actually waiting to be processed on shutdown, by the next run of the main loop.
        /// </summary>
        public int WaitingTasksOnShutdownCount
        {
            get { return sysWaitingTasksOnShutdown.Count; }
        }
        /// <summary>
        /// Gets the maximal number of tasks waiting to be processed by the next run of the main loop for all the day.
        /// </summary>
        public int WaitingTasksCountMax
        {
            get { return _waitingTasksCountMax; }
        }
        /// <summary>
        /// Gets the maximal number of tasks waiting to be processed at shutdown for all the day.
        /// </summary>
        public int WaitingTasksOnShutdownCountMax
        {
            get { return _waitingTasksOnShutdownCountMax; }
        }
        /// <summary>
        /// Gets the starting time of the next task to be processed.
        /// </summary>
        public DateTime NextTask
        {
            get
            {
                lock (this)
                {
                    if (sysWaitingTasks.Count == 0)
                        return DateTime.MaxValue;
                    return sysWaitingTasks.Values[0].PlannedOn;
                }
            }
        }
        #endregion

        #region "public methods"
        /// <summary>
        /// Gets a single entry from the TASKSCHEDULE table.
        /// </summary>
        /// <param name="scheduleId">Identifier of the schedule.</param>
        /// <returns>The schedule item, or null if not found.</returns>
        public ScheduleItem GetScheduleInformation(int scheduleId)
        {
            ScheduleItem item = new ScheduleItem(scheduleId);
            return item;
        }
        /// <summary>
        /// Adds the specified schedule item in database.
        /// </summary>
        public int Add(int taskId,ScheduleTypes type,
            DateTime startDate, DateTime startTime,
            DateTime finishDate, DateTime finishTime,
            TimeSpan repeat,
            ScheduleWeekDays runOnWeekDays, ScheduleMonths runOnMonths, int runOnDays, 
            ScheduleRunOnDayOccurences runOnDayOccurence)
        {
            // @@IDENTITY is read in the same batch, and so on the same connection, as the insert.
            string query = @"INSERT INTO tblSchedule (fktskId, schType, schStartDateTime, schFinishDate, schFinishTime, schRepeatEvery, schRunOnWeekDays, schRunOnMonths, schRunOnDays, schRunOnDayOccurence) VALUES ({0},{1},{2},{3},{4},{5},{6},{7},{8},{9}); SELECT @@IDENTITY FROM tblSchedule";
            object id;
            string sql = string.Format(query,
                taskId,
                (int)type,
                SqlConvert.SqlDate(new DateTime(startDate.Year, startDate.Month, startDate.Day, startTime.Hour, startTime.Minute, startTime.Second)),
                SqlConvert.SqlDate(new DateTime(finishDate.Year, finishDate.Month, finishDate.Day, 23, 59, 59)), // HACK: To be able to compare planning items without the need of a full DateTime object, we round the finsishdate to 23:59:59.
                SqlConvert.SqlDate(finishTime), 
                repeat.Ticks, 
                (int)runOnWeekDays,
                (int)runOnMonths,
                runOnDays,
                (int)runOnDayOccurence);
            id = ExecuteScalar(sql);
            // @@IDENTITY comes back as a decimal, not an int, so it is parsed from text rather
            // than unboxed.
            return int.Parse(id.ToString());
        }
        /// <summary>
        /// Deletes a schedule item in database.
        /// </summary>
        /// <param name="scheduleId">The id of the schedule to remove.</param>
        public void Delete(int scheduleId)
        {
            // Log rows pointing to the schedule are removed first. The two deletes run on separate
            // connections, not in one transaction.
            string sql = string.Format("DELETE FROM tblLog WHERE fkschId={0}", scheduleId);
            ExecuteNonQuery(sql);
            sql = string.Format("DELETE FROM tblSchedule WHERE schId={0}", scheduleId);
            ExecuteNonQuery(sql);
        }
        #endregion

        #region "Internal Methods"
        /// <summary>
        /// Setting the day back to 0 makes the next BuildPlanning run at once and plan startup and
        /// shutdown tasks again.
        /// </summary>
        internal void ResetPlanning()
        {
            sysWaitingTasks.Clear();
            sysWaitingTasksOnShutdown.Clear();
            sysLastPlannedDay = 0;
            LogManagement.Instance.FlushReport();
        }
        internal void BuildPlanning()
        {
            // Only the day number is compared. Planning runs at most once per calendar day, on the
            // first call after the day changes. Tasks still waiting are not cleared; new ones are
            // added to them.
            if (sysLastPlannedDay == DateTime.Now.Day)
                return;

            TaskConfigurationItem task;
            TaskContext context;
            DayRange dayRange;
            bool lastDayOfTheMonth;
            DateTime endOfTheMonth;

            // monthly frequency
            bool runThisMonth;
            bool runOnThisDay;
            bool runOnThisDayOccurence;
            // hebdo frequency
            ScheduleWeekDays state;

            DateTime firstDayOfMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            endOfTheMonth = firstDayOfMonth.AddMonths(1).AddDays(-1);
            lastDayOfTheMonth = (endOfTheMonth.Day == DateTime.Now.Day);

            LogManagement.Instance.FlushReport();
            foreach (ScheduleItem schedule in Items)
            {
                runThisMonth = false;
                runOnThisDay = false;
                runOnThisDayOccurence = false;
                // FinishDate carries 23:59:59, so a schedule stays active through its whole last
                // day. DateTime.MaxValue means no end.
                if (schedule.StartDateTime.Date <= DateTime.Now &&
                    (schedule.FinishDate.Equals(DateTime.MaxValue) || schedule.FinishDate >= DateTime.Now))
                {
                    task = TaskConfigurationCollection.Instance.GetTaskInformation(schedule.TaskId);
                    switch (schedule.Types)
                    {
                        case ScheduleTypes.Inactive:
                            break;
                        case ScheduleTypes.Startup:
                            if (ConfigurationManagement.Instance.ProcessStartupTasks && sysLastPlannedDay == 0)
                            {
                                // task must be run at service startup.
                                context = new TaskContext(schedule.Id, schedule.TaskId, task.Path, task.AssemblyName, task.ClassName, schedule.Caption, DateTime.MinValue, task.Parameters);
                                sysWaitingTasks.Add(context.Key, context);
                            }
                            break;
                        case ScheduleTypes.Shutdown:
                            if (ConfigurationManagement.Instance.ProcessShutdownTasks && sysLastPlannedDay == 0)
                            {
                                // task must be run at service shutdown.
                                context = new TaskContext(schedule.Id, schedule.TaskId, task.Path, task.AssemblyName, task.ClassName, schedule.Caption, DateTime.MaxValue, task.Parameters);
                                sysWaitingTasksOnShutdown.Enqueue(context);
                            }
                            break;
                        case ScheduleTypes.Daily:
                            // task must run daily. Have to plan it for today.
                            PlanTask(schedule.Id, schedule.TaskId, schedule.StartDateTime, schedule.FinishTime, schedule.RepeatEvery, task.Path, task.AssemblyName, task.ClassName, schedule.Caption, task.Parameters);
                            break;
                        case ScheduleTypes.Weekly:
                            switch (DateTime.Now.DayOfWeek)
                            {
                                case DayOfWeek.Monday:
                                    state = ScheduleWeekDays.Monday;
                                    break;
                                case DayOfWeek.Tuesday:
                                    state = ScheduleWeekDays.Tuesday;
                                    break;
                                case DayOfWeek.Wednesday:
                                    state = ScheduleWeekDays.Wednesday;
                                    break;
                                case DayOfWeek.Thursday:
                                    state = ScheduleWeekDays.Thursday;
                                    break;
                                case DayOfWeek.Friday:
                                    state = ScheduleWeekDays.Friday;
                                    break;
                                case DayOfWeek.Saturday:
                                    state = ScheduleWeekDays.Saturday;
                                    break;
                                case DayOfWeek.Sunday:
                                    state = ScheduleWeekDays.Sunday;
                                    break;
                                default:
                                    throw new Exception();
                            }
                            if ((schedule.RunOnWeekDays & state) == state)
                            {
                                PlanTask(schedule.Id, schedule.TaskId, schedule.StartDateTime, schedule.FinishTime, schedule.RepeatEvery, task.Path, task.AssemblyName, task.ClassName, schedule.Caption, task.Parameters);
                            }
                            break;
                        case ScheduleTypes.Monthly:
                            // One bit per month: January is 1, March is 4, December is 2048.
                            runThisMonth = ((schedule.RunOnMonths & (ScheduleMonths)Math.Pow(2, DateTime.Now.Month - 1)) != 0);
                            dayRange = new DayRange(schedule.RunOnDays);
                            // Day slots 1 to 31 match the day of the month. Slot 32 means the last
                            // day of the month, whatever its number, such as the 28th of February.
                            runOnThisDay = (dayRange.Value[DateTime.Now.Day])
                                || (lastDayOfTheMonth && dayRange.Value[32]);
                            runOnThisDayOccurence = false;

                            if (runThisMonth && (runOnThisDay || runOnThisDayOccurence))
                            {
                                PlanTask(schedule.Id, schedule.TaskId, schedule.StartDateTime, schedule.FinishTime, schedule.RepeatEvery, task.Path, task.AssemblyName, task.ClassName, schedule.Caption, task.Parameters);
                            }
                            break;
                        default:
                            throw new Exception();
                    }
                }
            }
            // The counts right after planning are kept as the day's maxima.
            sysLastPlannedDay = DateTime.Now.Day;
            _waitingTasksCountMax = sysWaitingTasks.Count;
            _waitingTasksOnShutdownCountMax = sysWaitingTasksOnShutdown.Count;
        }
        private void PlanTask(int scheduleId, int taskId, DateTime startTime, DateTime finishTime, TimeSpan repeatEvery, string assemblyPath, string assemblyName, string className, string caption, StringDictionary parameters)
        {
            // Today's date with the schedule's hour and minute; seconds are dropped.
            DateTime currentTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, startTime.Hour, startTime.Minute, 0);
            DateTime lastRun;
            if (repeatEvery.Equals(TimeSpan.Zero))
            {
                // execute the task once a day.
                if (currentTime >= DateTime.Now || ConfigurationManagement.Instance.ProcessPassedTasks)
                {
                    TaskContext context = new TaskContext(scheduleId, taskId, assemblyPath, assemblyName, className, caption, currentTime, parameters);
                    sysWaitingTasks.Add(context.Key, context);
                }
            }
            else
            {
                // Example: start 08:00, finish 10:00, repeat 45 minutes plans 08:00, 08:45 and
                // 09:30, and 10:15 stops the loop. A finish before the start plans nothing.
                // repeatEvery must be positive for the loop to end.
                lastRun = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, finishTime.Hour, finishTime.Minute, 0);
                while (currentTime <= lastRun)
                {
                    if (currentTime >= DateTime.Now || ConfigurationManagement.Instance.ProcessPassedTasks)
                    {
                        TaskContext context = new TaskContext(scheduleId, taskId, assemblyPath, assemblyName, className, caption, currentTime, parameters);
                        sysWaitingTasks.Add(context.Key, context);
                    }
                    currentTime = currentTime.Add(repeatEvery);
                }
            }
        }
        /// <summary>
        /// Adds a 'TaskContext' object in the list of ScheduleItem to run.
        /// </summary>
        /// <param name="taskId">Identifier of the task.</param>
        /// <remarks>
        /// Added by autorun manager for with "Run now" function
        /// </remarks>
        public void PlanTask(int taskId)
        {
            // Planned for the current time with schedule id 0. Add throws if a context with the
            // same key already waits.
            TaskConfigurationItem task = new TaskConfigurationItem(taskId);
            TaskContext context = new TaskContext(0, taskId, task.Path, task.AssemblyName, task.ClassName, task.Caption, DateTime.Now, task.Parameters);
            sysWaitingTasks.Add(context.Key, context);
        }
        /// <summary>
        /// Adds the specified task context to the list of waiting tasks.
        /// </summary>
        /// <param name="context">The task context to plan.</param>
        internal void PlanTask(TaskContext context)
        {
            sysWaitingTasks.Add(context.Key, context);
        }
        /// <summary>
        /// StringDictionary keys are case-insensitive. Two rows whose keys differ only in case make
        /// Add throw.
        /// </summary>
        internal StringDictionary GetTaskParameters(int taskId)
        {
            StringDictionary parameters = new StringDictionary();
            string sql = string.Format("SELECT * FROM tblConfig WHERE fktskId={0}", taskId);
            DataTable table = ExecuteDataTable(sql);
            foreach (DataRow row in table.Rows)
                parameters.Add(row["cfgKey"].ToString(), row["cfgValue"].ToString());
            return parameters;
        }
        /// <summary>
        /// Merges parameters specified to chain tasks with parameters specified to single tasks to create
        /// a StringDictionary object that can be used to run a task.
        /// </summary>
        /// <param name="taskId">The task id.</param>
        /// <param name="chainedParameters">The parameters specified to chain tasks.</param>
        /// <returns>List of parameter: value.</returns>
        internal StringDictionary MergeTaskParameters(int taskId, StringDictionary chainedParameters)
        {
            StringDictionary parameters = GetTaskParameters(taskId);
            if (chainedParameters != null)
            {
                // A chained value replaces the task's own value for the same key, compared
                // case-insensitively.
                foreach (DictionaryEntry kvp in chainedParameters)
                    parameters[kvp.Key.ToString()] = kvp.Value.ToString();
            }
            return parameters;
        }
        #endregion

        #region "Database access"
        private void ExecuteNonQuery(string query)
        {
            SqlConnection cn = new SqlConnection(Autorun.Properties.Settings.Default.ConnectionString);
            try
            {
                cn.Open();
                SqlCommand cmd = cn.CreateCommand();
                cmd.CommandText = query;
                cmd.ExecuteNonQuery();
                cmd.Connection = null;
                cmd = null;
            }
            finally
            {
                cn.Close();
            }
        }
        private object ExecuteScalar(string query)
        {
            SqlConnection cn;
            SqlCommand cmd;
            object result = null;
            cn = new SqlConnection(Autorun.Properties.Settings.Default.ConnectionString);
            try
            {
                cn.Open();
                cmd = cn.CreateCommand();
                cmd.CommandText = query;
                result = cmd.ExecuteScalar();
                cmd.Connection = null;
                cmd = null;
            }
            finally
            {
                cn.Close();
            }
            return result;
        }
        private DataTable ExecuteDataTable(string query)
        {
            SqlDataAdapter da = new SqlDataAdapter(query, Autorun.Properties.Settings.Default.ConnectionString);
            DataSet ds = new DataSet();
            da.Fill(ds);
            if (ds.Tables.Count == 0)
                return null;
            else
                return ds.Tables[0];
        }
        #endregion
    }
}
