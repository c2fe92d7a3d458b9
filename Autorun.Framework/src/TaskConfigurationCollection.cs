/*
 * Keeps the task catalogue in SQL Server in step with the task classes it names. Items reads each
 * tblTask row with a count of its schedules. Add and the public Verify both end in the private
 * Verify, which loads the task class and reconciles its declared parameters with tblConfig. Remove
 * deletes a task only after its log and schedule rows are gone. Each query is a formatted string
 * run by a helper that opens its own connection from the application settings.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography;

namespace Autorun
{
	[Serializable]
	public class TaskConfigurationCollection : MarshalByRefObject
	{
		#region private and protected attributes

		/// <summary>
		/// A shared object created when the type is first used and returned by Instance; the
		/// constructor is public, so more instances can still be made.
		/// </summary>
		private static TaskConfigurationCollection _instance = new TaskConfigurationCollection();

		#endregion

		#region contructors

		public TaskConfigurationCollection()
		{
		}

		#endregion

		#region properties

		public static TaskConfigurationCollection Instance
		{
			get 
			{
				return _instance;
			}
		}

		public List<TaskConfigurationItem> Items
		{
			get
			{
				string query;
				DataTable dt;
				List<TaskConfigurationItem> taskConfigurationItems = new List<TaskConfigurationItem>();

				// The correlated subquery adds tskUsage, the number of tblSchedule rows that point
				// at each task, and the rows are sorted by caption.
				query = "SELECT *, (SELECT COUNT(*) FROM tblSchedule WHERE tskId=fktskId) AS tskUsage " +
					"FROM tblTask ORDER BY tskCaption";
				dt = ExecuteDataTable(query);
				foreach (DataRow dataRow in dt.Rows)
				{
					taskConfigurationItems.Add(new TaskConfigurationItem(dataRow));
				}
				return taskConfigurationItems;
			}
		}

		#endregion

		#region public methods

		public TaskConfigurationItem GetTaskInformation(int taskId)
		{
			return new TaskConfigurationItem(taskId);
		}

		public TaskConfigurationItem Add(string taskCaption, string assemblyName, string assemblyPath,
			string className)
		{
			TaskConfigurationItem taskConfigurationItem;

			taskConfigurationItem = new TaskConfigurationItem(taskCaption, assemblyName, assemblyPath,
				className);
			// Update(null) runs before Verify, which writes tblConfig rows keyed by the item's Id.
			taskConfigurationItem.Update(null);
			Verify(taskConfigurationItem);
			return taskConfigurationItem;
		}

		public void Verify(int taskId)
		{
			TaskConfigurationItem taskConfigurationItem = new TaskConfigurationItem(taskId);

			Verify(taskConfigurationItem);
		}

		// Verify task
		private void Verify(TaskConfigurationItem taskConfigurationItem)
		{
			string query;
			int n;
			// If LoadTask returns null, the method ends before tblConfig is touched, so the stored
			// parameters stay as they were.
			TaskBase taskBase =
				ServerManagement.Instance.FileAccess.LoadTask(taskConfigurationItem.Path, taskConfigurationItem.AssemblyName,
				taskConfigurationItem.ClassName);
			if (taskBase == null)
				return;

			// All stored keys are first marked dirty, the loop clears the mark on keys the task
			// still declares, and the final DELETE removes whatever is still marked. Example:
			// stored keys A and B with declared keys B and C keep B's stored value, insert C from
			// Parameters, and drop A.
			query = string.Format("UPDATE tblConfig SET cfgDirty=1 WHERE fktskId={0}",
					taskConfigurationItem.Id);
			ExecuteNonQuery(query);

			foreach (DictionaryEntry entry in taskBase.Parameters)
			{
				query = string.Format("SELECT COUNT(*) FROM tblConfig WHERE fktskId={0} AND cfgKey={1}",
					taskConfigurationItem.Id, SqlConvert.SqlString(entry.Key));
				n = (int)ExecuteScalar(query);
				if (n == 0)
				{
					query = string.Format("INSERT INTO tblConfig(fktskId, cfgKey, cfgValue) VALUES ({0}, {1}, {2})",
						taskConfigurationItem.Id, SqlConvert.SqlString(entry.Key), SqlConvert.SqlString(entry.Value));
				}
				else
				{
					// An existing key keeps its stored cfgValue, and only the dirty flag is
					// cleared.
					query = string.Format("UPDATE tblConfig SET cfgDirty=0 WHERE fktskId={0} AND cfgKey={1}",
						taskConfigurationItem.Id, SqlConvert.SqlString(entry.Key));
				}
				ExecuteNonQuery(query);
			}

			query = string.Format("DELETE FROM tblConfig WHERE fktskId={0} AND cfgDirty=1",
				taskConfigurationItem.Id);
			ExecuteNonQuery(query);
		}

		/// <summary>
		/// Logs are checked first, then schedules. Without force, the method returns at the first
		/// kind it finds and deletes nothing. With force, it deletes each kind and goes on, and it
		/// removes the tblTask row last.
		/// </summary>
		public void Remove(int taskId, bool force)
		{
			int n;
			string query = string.Format("SELECT ISNULL((SELECT COUNT(*) FROM tblLog WHERE fktskId={0}),0)",
				taskId);
			n = (int)ExecuteScalar(query);
			if (n != 0)
			{
				if (force)
				{
					query = string.Format("DELETE FROM tblLog WHERE fktskId={0}",
						taskId);
					ExecuteDataSet(query);
				}
				else
				{
					return;
				}
			}

			query = string.Format("SELECT ISNULL((SELECT COUNT(*) FROM tblSchedule WHERE fktskId={0}),0)",
				taskId);
			n = (int)ExecuteScalar(query);
			if (n != 0)
			{
				if (force)
				{
					query = string.Format("DELETE FROM tblSchedule WHERE fktskId={0}",
						taskId);
					ExecuteNonQuery(query);
				}
				else
				{
					return;
				}
			}

			query = string.Format("DELETE FROM tblConfig WHERE fktskId={0}", taskId);
			ExecuteNonQuery(query);
			query = string.Format("DELETE FROM tblTask WHERE tskId={0}", taskId);
			ExecuteNonQuery(query);
		}

		#endregion

		#region private methods

		/// <summary>
		/// Each call opens a new connection, and the finally block closes it even when the command
		/// throws.
		/// </summary>
		private void ExecuteNonQuery(string query)
		{
			SqlConnection conn = new SqlConnection(Properties.Settings.Default.ConnectionString);
			try
			{
				conn.Open();

				SqlCommand cmd = conn.CreateCommand();
				cmd.CommandText = query;
				cmd.ExecuteNonQuery();
				cmd.Connection = null;
				cmd = null;
			}
			finally
			{
				conn.Close();
			}
		}

		private object ExecuteScalar(string query)
		{
			SqlConnection conn;
			SqlCommand cmd;
			object obj = null;

			conn = new SqlConnection(Properties.Settings.Default.ConnectionString);
			try
			{
				conn.Open();

				cmd = conn.CreateCommand();
				cmd.CommandText = query;
				obj = cmd.ExecuteScalar();
				cmd.Connection = null;
				cmd = null;
			}
			finally
			{
				conn.Close();
			}
			return obj;
		}

		private DataTable ExecuteDataTable(string query)
		{
			// Fill opens and closes the connection itself; the method returns the first result
			// table, or null if there is none.
			SqlDataAdapter da = new SqlDataAdapter(query, Properties.Settings.Default.ConnectionString);
			DataSet ds = new DataSet();
			da.Fill(ds);
			if (ds.Tables.Count == 0)
				return null;
			else
				return ds.Tables[0];
		}

		private DataSet ExecuteDataSet(string query)
		{
			SqlDataAdapter da = new SqlDataAdapter(query, Properties.Settings.Default.ConnectionString);
			DataSet ds = new DataSet();
			da.Fill(ds);
			return ds;
		}

		#endregion
	}
}
