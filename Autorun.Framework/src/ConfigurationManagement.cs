/*
 * Loads the service's settings from the sysConfig table and writes each change straight back. The
 * constructor calls GetSetting for every key, falling back to a built-in default, and parses the
 * text into typed fields. Each property setter compares the new value with the cached field and
 * only then calls SaveSetting, which inserts, updates or deletes the row. Every query opens its
 * own SqlConnection from the application's ConnectionString and closes it before returning, so no
 * connection is shared between calls. Deriving from MarshalByRefObject lets remoting clients read
 * and change the settings held in the service process.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;

namespace Autorun
{
    /// <summary>
    /// Encapsulates the management of configuration for the Autorun service.
    /// This class cannot be inherited.
    /// </summary>
    [Serializable]
    public sealed class ConfigurationManagement : MarshalByRefObject
    {
        #region "Singleton"
        /// <summary>
        /// Created during type initialization, so the first use of ConfigurationManagement reads
        /// every setting from the database. A failure there surfaces as a
        /// TypeInitializationException on every later use of the type.
        /// </summary>
        private static ConfigurationManagement _instance = new ConfigurationManagement();
        public static ConfigurationManagement Instance
        {
            get { return _instance; }
        }
        #endregion
        #region "Constructor/Implementation"
        /// <summary>
        /// Each instance, including any made without going through Instance, runs one query per
        /// setting (fourteen in all) and keeps its own copy. A value changed in the database
        /// afterwards is not seen by that instance. A stored value that int.Parse or bool.Parse
        /// rejects throws FormatException out of the constructor; bool.Parse accepts True or False
        /// in any letter case.
        /// </summary>
        public ConfigurationManagement()
        {
            _remotePort = int.Parse(GetSetting(REMOTE_PORT, 8085));
            _remoteChannel = GetSetting(REMOTE_CHANNEL, "TCP");
            _threadPoolSize = int.Parse(GetSetting(THREAD_POOL_SIZE, 5));
            _sleepTime = int.Parse(GetSetting(SLEEP_TIME, 1));
            _processStartupTasks = bool.Parse(GetSetting(PROCESS_STARTUP_TASKS, true));
            _processShutdownTasks = bool.Parse(GetSetting(PROCESS_SHUTDOWN_TASKS, true));
            _processPassedTasks = bool.Parse(GetSetting(PROCESS_PASSED_TASKS, true));
            _smtpServer = GetSetting(SMTP_SERVER, "127.0.0.1");
            _smtpPort = int.Parse(GetSetting(SMTP_PORT, 25));
            _mailFrom = GetSetting(MAIL_FROM, "user@domain.com");
            _mailTo = GetSetting(MAIL_TO, "user@domain.com");
            _sendServiceStatus = bool.Parse(GetSetting(SEND_SERVICE_STATUS, false));
            // The stored text is the enum's integer value, and the cast accepts any int, whether
            // or not the enum names it.
            _sendTaskReport = (SendTaskReportModes)int.Parse(GetSetting(SEND_TASK_REPORT, 0));
            _sendDailyReport = bool.Parse(GetSetting(SEND_DAILY_REPORT, false));
        }
        #endregion
        #region "system service configurations"
        /// <summary>
        /// Each setting pairs a sysConfig key constant with a cached field. The constant is used
        /// both by the constructor's read and by the setter's write, so changing it moves both to
        /// another row.
        /// </summary>
        private const string REMOTE_PORT = "RemotePort";
        private int _remotePort;

        private const string REMOTE_CHANNEL = "RemoteChannel";
        private string _remoteChannel;

        private const string THREAD_POOL_SIZE = "ThreadPoolSize";
        private int _threadPoolSize;

        private const string SLEEP_TIME = "SleepTime";
        private int _sleepTime;

        private const string PROCESS_PASSED_TASKS = "ProcessPassedTasks";
        private bool _processPassedTasks;

        private const string PROCESS_STARTUP_TASKS = "ProcessStartupTasks";
        private bool _processStartupTasks;

        private const string PROCESS_SHUTDOWN_TASKS = "ProcessShutdownTasks";
        private bool _processShutdownTasks;

        private const string SMTP_SERVER = "SmtpServer";
        private string _smtpServer;

        private const string SMTP_PORT = "SmtpPort";
        private int _smtpPort;

        private const string MAIL_FROM = "MailFrom";
        private string _mailFrom;

        private const string MAIL_TO = "MailTo";
        private string _mailTo;

        private const string SEND_SERVICE_STATUS = "SendServiceStatus";
        private bool _sendServiceStatus;

        private const string SEND_TASK_REPORT = "SendTaskReport";
        private SendTaskReportModes _sendTaskReport;

        private const string SEND_DAILY_REPORT = "SendDailyReport";
        private bool _sendDailyReport;

        /// <summary>
        /// Category and Description set the grouping and help text shown when the object is edited
        /// in a PropertyGrid.
        /// </summary>
        [Category("Remoting Information")]
        [Description("This is the port on which the remote service will answer to client requests.")]
        public int RemotePort
        {
            get
            {
                return _remotePort;
            }
            set
            {
                // Assigning the value already held skips the database entirely. Any other value
                // updates the cache first and then persists it, so if SaveSetting throws, the
                // in-memory value already differs from the stored one.
                if (_remotePort != value)
                {
                    _remotePort = value;
                    SaveSetting(REMOTE_PORT, _remotePort);
                }
            }
        }
        [Category("Remoting Information")]
        [Description("This is the protocol on which the remote service is bound to client requests.")]
        public string RemoteChannel
        {
            get
            {
                return _remoteChannel;
            }
            set
            {
                // Setting null or an empty string also counts as a change. SaveSetting then
                // deletes the row, so the next instance built reads the default "TCP" again.
                if (_remoteChannel != value)
                {
                    _remoteChannel = value;
                    SaveSetting(REMOTE_CHANNEL, _remoteChannel);
                }
            }
        }
        [Category("Service Information")]
        [Description("Number of tasks that can run at the same time.")]
        public int ThreadPoolSize
        {
            get
            {
                return _threadPoolSize;
            }
            set
            {
                // The value is not range-checked: zero or a negative count is cached and stored
                // like any other number.
                if (_threadPoolSize != value)
                {
                    _threadPoolSize = value;
                    SaveSetting(THREAD_POOL_SIZE, _threadPoolSize);
                }
            }
        }
        [Category("Service Information")]
        [Description("Time (in seconds) the main thread must be idled when no work to be done. This is used to limit the processor's activity.")]
        public int SleepTime
        {
            get
            {
                return _sleepTime;
            }
            set
            {
                if (_sleepTime != value)
                {
                    _sleepTime = value;
                    SaveSetting(SLEEP_TIME, _sleepTime);
                }
            }
        }
        [Category("Scheduler Information")]
        [Description("When the service is started, should the scheduler plan tasks that should have been planned before the start time?")]
        public bool ProcessPassedTasks
        {
            get
            {
                return _processPassedTasks;
            }
            set
            {
                if (_processPassedTasks != value)
                {
                    _processPassedTasks = value;
                    SaveSetting(PROCESS_PASSED_TASKS, _processPassedTasks);
                }
            }
        }
        [Category("Scheduler Information")]
        [Description("When the service is started, should the scheduler plan tasks that should run at startup?")]
        public bool ProcessStartupTasks
        {
            get
            {
                return _processStartupTasks;
            }
            set
            {
                if (_processStartupTasks != value)
                {
                    _processStartupTasks = value;
                    SaveSetting(PROCESS_STARTUP_TASKS, _processStartupTasks);
                }
            }
        }
        [Category("Scheduler Information")]
        [Description("When the service is started, should the scheduler plan tasks that should run at shutdown?")]
        public bool ProcessShutdownTasks
        {
            get
            {
                return _processShutdownTasks;
            }
            set
            {
                if (_processShutdownTasks != value)
                {
                    _processShutdownTasks = value;
                    SaveSetting(PROCESS_SHUTDOWN_TASKS, _processShutdownTasks);
                }
            }
        }
        [Category("Reporting Information")]
        [Description("URI of the SMTP server.")]
        public string SmtpServer
        {
            get
            {
                return _smtpServer;
            }
            set
            {
                if (_smtpServer != value)
                {
                    _smtpServer = value;
                    SaveSetting(SMTP_SERVER, _smtpServer);
                }
            }
        }
        [Category("Reporting Information")]
        [Description("Port of the SMTP server.")]
        public int SmtpPort
        {
            get
            {
                return _smtpPort;
            }
            set
            {
                if (_smtpPort != value)
                {
                    _smtpPort = value;
                    SaveSetting(SMTP_PORT, _smtpPort);
                }
            }
        }
        [Category("Reporting Information")]
        [Description("Sender's email address.")]
        public string MailFrom
        {
            get
            {
                return _mailFrom;
            }
            set
            {
                if (_mailFrom != value)
                {
                    _mailFrom = value;
                    SaveSetting(MAIL_FROM, _mailFrom);
                }
            }
        }
        [Category("Reporting Information")]
        [Description("Reciever's email addresses, separated by a comma (\",\")")]
        public string MailTo
        {
            get
            {
                return _mailTo;
            }
            set
            {
                if (_mailTo != value)
                {
                    _mailTo = value;
                    SaveSetting(MAIL_TO, _mailTo);
                }
            }
        }
        [Category("Reporting Information")]
        [Description("Should the system send an email every time the service's status changes?")]
        public bool SendServiceStatus
        {
            get
            {
                return _sendServiceStatus;
            }
            set
            {
                if (_sendServiceStatus != value)
                {
                    _sendServiceStatus = value;
                    SaveSetting(SEND_SERVICE_STATUS, _sendServiceStatus);
                }
            }
        }
        [Category("Reporting Information")]
        [Description("Frequency on which task reports are sent: Never, OnErrors, Always.")]
        public SendTaskReportModes SendTaskReport
        {
            get
            {
                return _sendTaskReport;
            }
            set
            {
                if (_sendTaskReport != value)
                {
                    _sendTaskReport = value;
                    // Stored as the enum's integer so that the constructor's int.Parse and cast
                    // read it back.
                    SaveSetting(SEND_TASK_REPORT, (int)_sendTaskReport);
                }
            }
        }
        [Category("Reporting Information")]
        [Description("Send a daily  report?")]
        public bool SendDailyReport
        {
            get
            {
                return _sendDailyReport;
            }
            set
            {
                if (_sendDailyReport != value)
                {
                    _sendDailyReport = value;
                    SaveSetting(SEND_DAILY_REPORT, _sendDailyReport);
                }
            }
        }
        #endregion

        #region "task configurations"
        /// <summary>
        /// Hidden from property grids and not backed by sysConfig; every read returns
        /// TaskConfigurationCollection's shared Instance.
        /// </summary>
        [Browsable(false)]
        public TaskConfigurationCollection Tasks
        {
            get { return TaskConfigurationCollection.Instance; }
        }
        #endregion

        #region "Database access"
        /// <summary>
        /// Returns the stored value as text, or the default when no row has the key or its cfgValue
        /// is NULL. The subquery yields NULL in both cases, and ISNULL then substitutes the second
        /// argument. Key and default both pass through SqlConvert.SqlString before being placed in
        /// the statement. More than one row with the same key makes SQL Server reject the subquery.
        /// </summary>
        private string GetSetting(string key, object defaultValue)
        {
            string result;
            string sql = string.Format("SELECT ISNULL((SELECT cfgValue FROM sysConfig WHERE cfgKey={0}), {1})", SqlConvert.SqlString(key), SqlConvert.SqlString(defaultValue));
            // The outer SELECT always produces exactly one row, so ExecuteScalar has a value to
            // return here.
            result = ExecuteScalar(sql).ToString();
            return result;
        }
        /// <summary>
        /// Chooses the statement from two facts: whether a row exists and whether the value's text
        /// is empty. No row with text inserts; no row with null or empty text does nothing; a row
        /// with text is updated by cfgId; a row with null or empty text is deleted, so the next
        /// GetSetting falls back to its default. Numbers and bools always have text, so they never
        /// delete.
        /// </summary>
        private void SaveSetting(string key, object value)
        {
            string sql = string.Format("SELECT ISNULL((SELECT cfgId FROM sysConfig WHERE cfgKey={0}),0)", SqlConvert.SqlString(key));

            // ISNULL maps a missing key to 0, so 0 means "no row". The cast unboxes the scalar and
            // needs it to be an int.
            int id = (int)ExecuteScalar(sql);
            if (id == 0)
            {
                if (value != null && value.ToString().Length != 0)
                {
                    sql = string.Format("INSERT INTO sysConfig(cfgKey,cfgValue) VALUES ({0},{1})", SqlConvert.SqlString(key), SqlConvert.SqlString(value));
                    ExecuteNonQuery(sql);
                }
            }
            else
            {
                if (value == null || value.ToString().Length == 0)
                    sql = string.Format("DELETE FROM sysConfig WHERE cfgId={0}", id);
                else
                    sql = string.Format("UPDATE sysConfig SET cfgValue={0} WHERE cfgId={1}", SqlConvert.SqlString(value), id);
                ExecuteNonQuery(sql);
            }
        }
        /// <summary>
        /// Opens a fresh connection per statement and closes it in finally, so a failing command
        /// still releases the connection before the exception reaches the caller.
        /// </summary>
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
        /// <summary>
        /// Same connection handling as ExecuteNonQuery. Returns the first column of the first row,
        /// or null if the statement yields no rows.
        /// </summary>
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
        /// <summary>
        /// SqlDataAdapter.Fill opens and closes the connection itself. Only the first result set is
        /// returned, and null when the statement produced none.
        /// </summary>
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
        /// <summary>
        /// Returns every result set the statement produces, each as a table in the DataSet.
        /// </summary>
        private DataSet ExecuteDataSet(string query)
        {
            SqlDataAdapter da = new SqlDataAdapter(query, Autorun.Properties.Settings.Default.ConnectionString);
            DataSet ds = new DataSet();
            da.Fill(ds);
            return ds;
        }
        #endregion
    }
}
