/*
 * Reports facts about the running service to remote callers: the host machine, the AppDomain's
 * friendly name, the version of the assembly holding this code, the process's current directory
 * and the configured database.
 */
using System;
using System.Reflection;
using System.Data.SqlClient;

namespace Autorun
{
    /// <summary>
    /// Information and management functions for the autorun service executable.
    /// This class can be inherited.
    /// </summary>
    [Serializable]
    public class Information : MarshalByRefObject
    {
        #region "Singleton"
        private static Information _instance = new Information();
        public static Information Instance
        {
            get { return _instance; }
        }
        #endregion

        #region "Public Properties"
        public string MachineName
        {
            get
            {
                return System.Environment.MachineName;
            }
        }
        public string Domain
        {
            get
            {
                return AppDomain.CurrentDomain.FriendlyName;
            }
        }
        public Version Version
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version;
            }
        }
        public string HomeDirectory
        {
            // Environment.CurrentDirectory can change while the process runs, so this is the
            // directory at the moment of the call.
            get { return Environment.CurrentDirectory; }
        }
        public string Database
        {
            get
            {
                // The connection is built only to parse the connection string and is never opened,
                // so no server is contacted; the result reads database@server.
                SqlConnection cn = new SqlConnection(Autorun.Properties.Settings.Default.ConnectionString);
                return string.Format("{0}@{1}",cn.Database, cn.DataSource);
            }
        }
        #endregion
    }
}
