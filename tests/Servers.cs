using System;
using System.Configuration;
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
            smtp.OutputDataReceived += (s, e) => { lock (mails) mails.AppendLine(e.Data); };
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

        /// <summary>The mails that the SMTP server has received, as it printed them.</summary>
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

        /// <summary>Empties the tables that the tests fill.</summary>
        public static void Clear()
        {
            Sql("DELETE FROM tblLog; DELETE FROM tblSchedule; DELETE FROM tblConfig; DELETE FROM tblTask");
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
