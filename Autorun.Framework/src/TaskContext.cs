/*
 * Holds one task run: its task and schedule ids, parameters, planned, start and stop times, loaded
 * task object, exit code and exception. A scheduled run stores values passed in. A chained run
 * reads the next task's row from tblTask and merges its parameters with the previous run's
 * ChainedParameters. LoadTask, SetStartInformation and SetStopInformation fill in the rest. Until
 * those are called, StartedOn stays MinValue, StoppedOn stays MaxValue and Task stays null.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Specialized;

namespace Autorun
{
	[Serializable]
	public class TaskContext : MarshalByRefObject
	{
		#region private and protected attributes

		/// <summary>
		/// A new GUID for each context; Key puts the planned time in front of it.
		/// </summary>
		private string _key;
		private int _tskId;
		private int _schId;
		private StringDictionary _parameters;
		private DateTime _plannedOn;
		private DateTime _startedOn;
		private DateTime _stoppedOn;
		private string _assemblyPath;
		private string _assemblyName;
		private string _className;
		private string _caption;
		private TaskBase _task;
		private int _exitCode;
		private Exception _error;
		/// <summary>
		/// Links a chained run back to the run it follows; it is null for scheduled runs.
		/// </summary>
		private TaskContext _previousContext;
		/// <summary>
		/// Starts at 0 and is set through NextTaskId; the chained constructor looks up this id in
		/// tblTask.
		/// </summary>
		private int _nextTaskId;
		private StringDictionary _chainedParameters;

		#endregion

		#region constructors

		private TaskContext()
		{
			_key = Guid.NewGuid().ToString();
			_tskId = 0;
			_schId = 0;
			_previousContext = null;
			_nextTaskId = 0;
			_parameters = null;
			_chainedParameters = null;
			_plannedOn = DateTime.MinValue;
			_startedOn = DateTime.MinValue;
			_stoppedOn = DateTime.MaxValue;
			_assemblyPath = null;
			_assemblyName = null;
			_className = null;
			_caption = null;
			_task = null;
			_exitCode = 0;
			_error = null;
		}

		/// <summary>
		/// For a scheduled run, every value comes from the caller, and the parameter dictionary is
		/// stored by reference.
		/// </summary>
		internal TaskContext(int scheduleId, int taskId, string assemblyPath, string assemblyName,
			string className, string caption, DateTime plannedOn, 
			StringDictionary parameters)
		{
			_key = Guid.NewGuid().ToString();
			_tskId = taskId;
			_schId = scheduleId;
			_previousContext = null;
			_nextTaskId = 0;
			_parameters = parameters;
			_chainedParameters = null;
			_plannedOn = plannedOn;
			_startedOn = DateTime.MinValue;
			_stoppedOn = DateTime.MaxValue;
			_assemblyPath = assemblyPath;
			_assemblyName = assemblyName;
			_className = className;
			_caption = caption;
			_task = null;
			_exitCode = 0;
			_error = null;
		}

		/// <summary>
		/// The tblTask lookup runs before any field is set, so a missing task throws with its id.
		/// Example: NextTaskId 42 with no matching row gives "Task #42 does not exist."
		/// </summary>
		internal TaskContext(TaskContext previousContext)
		{
			string sql;
			DataTable dt;

			sql = string.Format("SELECT * FROM tblTask WHERE tskId={0}", previousContext.NextTaskId);
			dt = ExecuteDataTable(sql);
			if (dt.Rows.Count == 0)
				throw new Exception(string.Format("Task #{0} does not exist.", previousContext.NextTaskId));

			_key = Guid.NewGuid().ToString();
			_tskId = previousContext.NextTaskId;
			// A chained run gets schedule id 0 and keeps PlannedOn at MinValue, which also fixes
			// the prefix of its Key.
			_schId = 0;
			_previousContext = previousContext;
			_nextTaskId = 0;
			// ScheduleManagement merges the next task's stored parameters with the values the
			// previous run put in ChainedParameters.
			_parameters = ScheduleManagement.Instance.MergeTaskParameters(_tskId, _previousContext.ChainedParameters);
			_chainedParameters = null;
			_plannedOn = DateTime.MinValue;
			_startedOn = DateTime.MinValue;
			_stoppedOn = DateTime.MaxValue;
			_assemblyPath = dt.Rows[0]["tskPath"].ToString();
			_assemblyName = dt.Rows[0]["tskAssembly"].ToString();
			_className = dt.Rows[0]["tskClass"].ToString();
			_caption = dt.Rows[0]["tskCaption"].ToString();
			_task = null;
			_exitCode = 0;
			_error = null;
		}

		#endregion

		#region properties

		public string Caption
		{
			get { return _caption; }
		}

		public string Key
		{
			// Combines the planned time, formatted in the current culture's default form, with the
			// GUID, so contexts planned for the same moment still get distinct keys.
			get { return _plannedOn.ToString() + _key; }
		}

		public int ScheduleId
		{
			get { return _schId; }
		}
		
		public int TaskId
		{
			get { return _tskId; }
		}

		public int NextTaskId
		{
			get { return _nextTaskId; }
			set { _nextTaskId = value; }
		}

		public TaskContext PreviousContext
		{
			get { return _previousContext; }
		}

		public StringDictionary Parameters
		{
			get { return _parameters; }
		}

		public StringDictionary ChainedParameters
		{
			get { return _chainedParameters; }
			set { _chainedParameters = value; }
		}

		public DateTime PlannedOn
		{
			get { return _plannedOn; }
		}

		public DateTime StartedOn
		{
			get { return _startedOn; }
		}

		public DateTime StoppedOn
		{
			get { return _stoppedOn; }
		}

		public int ExitCode
		{
			get { return _exitCode; }
		}

		public Exception Error
		{
			get { return _error; }
		}

		public TaskBase Task
		{
			get { return _task; }
		}

		public string AssemblyPath
		{
			get { return _assemblyPath; }
		}

		public string AssemblyName
		{
			get { return _assemblyName; }
		}

		public string ClassName
		{
			get { return _className; }
		}

		#endregion

		#region internal methods

		internal void SetStartInformation()
		{
			_startedOn = DateTime.Now;
		}

		/// <summary>
		/// Sets the stop time, exit code and exception together, so all three describe the same end
		/// of the run.
		/// </summary>
		internal void SetStopInformation(int exitCode, Exception exception)
		{
			_stoppedOn = DateTime.Now;
			_exitCode = exitCode;
			_error = exception;
		}

		internal void LoadTask()
		{
			// Hand over loading the task to the IOAccessManagement. 
			_task = 
				IOAccessManagement.Instance.LoadTask(_assemblyPath, _assemblyName, _className);
		}

		#endregion

		#region private and protected methods

		/// <summary>
		/// Opens its own connection from the settings and closes it in finally, even when the
		/// command throws.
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

		/// <summary>
		/// Returns the first table that Fill produced, or null if the query gave none.
		/// </summary>
		private DataTable ExecuteDataTable(string query)
		{
			SqlDataAdapter da = new SqlDataAdapter(query, Properties.Settings.Default.ConnectionString);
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
