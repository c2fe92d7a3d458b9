using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Autorun.Tests
{
    /// <summary>
    /// Starts what the tests need on this machine: the SQL Server stand-in on the port that
    /// App.config names, with a new database, and Debian's aiosmtpd, whose printed mails the
    /// tests read.
    /// </summary>
    public class Servers : IDisposable
    {
        public const int SqlPort = 14331;
        public const int SmtpPort = 14325;
        public const string ConnectionString = "Data Source=127.0.0.1,14331;Initial Catalog=Autorun;User ID=autorun;Password=autorun";
        public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        readonly Process sql;
        readonly Process smtp;
        static readonly StringBuilder mails = new StringBuilder();

        public Servers()
        {
            string database = Path.Combine(Path.GetTempPath(), "autorun-tests-" + Guid.NewGuid().ToString("N") + ".db");
            sql = Start("mono", string.Format("SqlServer.exe {0} \"{1}\" Autorun.sql", SqlPort, database));
            smtp = Start("/usr/bin/python3", "-u -m aiosmtpd -n -l 127.0.0.1:" + SmtpPort);
            smtp.OutputDataReceived += (s, e) => Print(e.Data);
            smtp.BeginOutputReadLine();
            WaitForPort(SqlPort);
            WaitForPort(SmtpPort);
            // Mono's settings provider reads the entry program's config, which here is the test
            // host's, so both assemblies' settings are pointed at the stand-in at run time.
            foreach (Type type in new[] { typeof(ServerManagement), typeof(MainForm) })
            {
                Type settings = type.Assembly.GetType("Autorun.Properties.Settings");
                ((ApplicationSettingsBase)settings.GetProperty("Default").GetValue(null, null))["ConnectionString"] = ConnectionString;
            }
            ConfigurationManagement.Instance.SmtpServer = "127.0.0.1";
            ConfigurationManagement.Instance.SmtpPort = SmtpPort;
        }

        static Process Start(string file, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, arguments);
            info.WorkingDirectory = Folder;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            return Process.Start(info);
        }

        static void WaitForPort(int port)
        {
            for (int i = 0; ; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { if (i > 100) throw; Thread.Sleep(200); }
            }
        }

        /// <summary>Keeps the printed mails, their base64 bodies decoded.</summary>
        static void Print(string line)
        {
            lock (mails)
            {
                if (line == null) return;
                if (line.StartsWith("------------ END MESSAGE"))
                {
                    string message = current.ToString();
                    int body = message.IndexOf(Environment.NewLine + Environment.NewLine);
                    if (message.Contains("Content-Transfer-Encoding: base64") && body > 0)
                        message = message.Substring(0, body) + Environment.NewLine + Encoding.UTF8.GetString(Convert.FromBase64String(message.Substring(body).Trim()));
                    mails.AppendLine(message);
                    current.Length = 0;
                }
                else
                    current.AppendLine(line);
            }
        }
        static readonly StringBuilder current = new StringBuilder();

        /// <summary>The mails that the SMTP server has received.</summary>
        public static string Mails { get { lock (mails) return mails.ToString(); } }

        /// <summary>Runs SQL straight on the test database.</summary>
        public static void Sql(string query)
        {
            using (SqlConnection cn = new SqlConnection(ConnectionString))
            {
                cn.Open();
                SqlCommand cmd = cn.CreateCommand();
                cmd.CommandText = query;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Empties the tables that the tests fill, and the engine's plan.</summary>
        public static void Clear()
        {
            Sql("DELETE FROM tblLog; DELETE FROM tblSchedule; DELETE FROM tblConfig; DELETE FROM tblTask");
            ScheduleManagement.Instance.ResetPlanning();
        }

        /// <summary>Registers a task class of samples.dll, as the Tasks pane's New does.</summary>
        public static TaskConfigurationItem AddTask(string className)
        {
            return TaskConfigurationCollection.Instance.Add(className, "samples.dll", Path.Combine(Folder, "samples.dll"), className);
        }

        /// <summary>Sets a task's parameters, as the task dialog does.</summary>
        public static void SetParameters(int taskId, params string[] keysAndValues)
        {
            TaskConfigurationItem task = TaskConfigurationCollection.Instance.GetTaskInformation(taskId);
            StringDictionary parameters = new StringDictionary();
            foreach (DictionaryEntry entry in task.Parameters)
                parameters.Add((string)entry.Key, (string)entry.Value);
            for (int i = 0; i < keysAndValues.Length; i += 2)
                parameters[keysAndValues[i]] = keysAndValues[i + 1];
            task.Update(parameters);
        }

        /// <summary>Waits for a log entry whose message or data holds the text, and returns it.</summary>
        public static DataRow WaitForLog(string text, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            DataTable entries;
            do
            {
                entries = LogManagement.Instance.LogEntries;
                foreach (DataRow row in entries.Rows)
                    if ((row["logMessage"] + "\n" + row["logData"]).Contains(text))
                        return row;
                Thread.Sleep(200);
            }
            while (DateTime.Now < end);
            StringBuilder log = new StringBuilder();
            foreach (DataRow row in entries.Rows)
                log.AppendLine(row["logMessage"] + " | " + row["logData"]);
            throw new TimeoutException(string.Format("No log entry holds \"{0}\". The log:\n{1}", text, log));
        }

        /// <summary>Waits until the condition holds.</summary>
        public static void WaitUntil(Func<bool> condition, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("The condition did not come true.");
                Thread.Sleep(100);
            }
        }

        /// <summary>Waits for a mail that holds the text.</summary>
        public static void WaitForMail(string text, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!Mails.Contains(text))
            {
                if (DateTime.Now > end)
                    throw new TimeoutException(string.Format("No mail holds \"{0}\". The mails:\n{1}", text, Mails));
                Thread.Sleep(200);
            }
        }

        public void Dispose()
        {
            foreach (Process p in new[] { sql, smtp })
            {
                try { p.Kill(); } catch (InvalidOperationException) { }
            }
        }
    }

    [CollectionDefinition("Autorun")]
    public class AutorunCollection : ICollectionFixture<Servers>
    {
    }
}
