using Autorun.Properties;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Net.Mail;
using System.Text;

namespace Autorun
{
	#region LogManagement
	/// <summary>
	/// LogManagement is a singleton that abstracts database and Mail access to log actions and send reports...
	/// </summary>
	[Serializable]
	public sealed class LogManagement : MarshalByRefObject
	{
		/// <summary>
		/// Daily report contents
		/// </summary>
		private StringBuilder _dailyReport;

		/// <summary>
		/// Gets the singleton instance of this class
		/// </summary>
		public static LogManagement Instance { get { return _instance; } }

		/// <summary>
		/// Static singleton instance, preinitialized
		/// </summary>
		private static LogManagement _instance=new LogManagement();

		/// <summary>
		/// Internal constructor, for singleton purposes only
		/// </summary>
		private LogManagement()
		{
			// initialize DailyReport
			FlushReport();
		}

		/// <summary>
		/// Adds a log entry on the database.
		/// </summary>
		/// <param name="context">Task context</param>
		/// <param name="severity">Severity Level</param>
		/// <param name="message">Log message</param>
		/// <param name="data">Application-defined content, to be stored with entry forever</param>
		internal void AddEntry(TaskContext context, SeverityLevels severity, string message, object data)
		{
			// Values are quoted by SqlConvert before they are formatted into the SQL text.
			string query="INSERT INTO tblLog(fktskId, fkschId, logKey, logSeverity, logMessage, logData) VALUES ({0},{1},{2},{3},{4},{5})";

			query=string.Format(
				query,
				SqlConvert.SqlId(context.TaskId),
				SqlConvert.SqlId(context.ScheduleId),
				SqlConvert.SqlString(context.Key),
				(int)severity,
				SqlConvert.SqlString(message),
				SqlConvert.SqlString(data));

			ExecuteNonQuery(query);
		}

		/// <summary>
		/// Adds a generic log entry on the database
		/// </summary>
		/// <param name="severity">Severity Level</param>
		/// <param name="message">Log message</param>
		/// <param name="data">Application-defined content, to be stored with entry forever</param>
		internal void AddEntry(SeverityLevels severity, string message, object data)
		{
			string query="INSERT INTO tblLog(logSeverity, logMessage, logData) VALUES ({0},{1},{2})";

			query=string.Format(
				query,
				(int)severity,
				SqlConvert.SqlString(message),
				SqlConvert.SqlString(data));

			ExecuteNonQuery(query);
		}

		/// <summary>
		/// Sends a service status
		/// </summary>
		/// <param name="severity">Severity Level</param>
		/// <param name="status">Service status</param>
		/// <param name="message">Message</param>
		internal void SendServiceStatus(SeverityLevels severity, ServiceStatuses status, string message)
		{
			// log the event
			AddEntry(severity, message, null);

			// notify...
			if(ConfigurationManagement.Instance.SendServiceStatus)
			{
				// build client
				SmtpClient client=new SmtpClient(ConfigurationManagement.Instance.SmtpServer,ConfigurationManagement.Instance.SmtpPort);


				// build email subject
				string emailSubject = string.Format(
					"Autorun - Service status change ({0})",
					status);

				// A mail failure is written to the log rather than thrown, so logging a status
				// never fails because of SMTP.
				try
				{
					// Send e-mail
					client.Send(ConfigurationManagement.Instance.MailFrom,ConfigurationManagement.Instance.MailTo,emailSubject,message);
				}
				catch(Exception e)
				{
					Instance.AddEntry(SeverityLevels.Error,"Error while sending email",String.Format("{0}\n\n\n\n\n{1}\n\n\n\n\n{2}",e.ToString(),emailSubject,message));
				}
			}
		}

		/// <summary>
		/// Prints a task context information
		/// </summary>
		/// <param name="context">Task context</param>
		/// <param name="forDailyReport">True to leave out the column headers</param>
		/// <returns>The formatted task header</returns>
		private string BuildTaskHeader(TaskContext context, bool forDailyReport)
		{
			// build a new string, and evaluate it...
			StringBuilder taskReport=new StringBuilder();

			// print task caption
			int previousTaskId;

			// calculate previous context
			if(context.PreviousContext==null)
			{
				// 0 means the task was started by a schedule; otherwise the FROM column shows the
				// id of the task that chained it.
				previousTaskId=0;
			}
			else
			{
				previousTaskId=context.PreviousContext.TaskId;
			}

			// print
			taskReport.AppendFormat("\n╔══════════╦══════════╦═══════════════════════════════════════════════════════╗");
			// The daily report prints its column headers once in FlushReport, so each task row
			// leaves them out.
			if(!forDailyReport)
			{
				taskReport.AppendFormat("\n║  TASK #  ║ {0} ║ CONTEXT KEY                                           ║",(previousTaskId==0 ? "SCHED. #" : "PREV. # "));
				taskReport.AppendFormat("\n╠══════════╬══════════╬════════════════════════════════════════════╦══════════╣");
				taskReport.AppendFormat("\n║   FROM   ║    TO    ║ TASK                                       ║ RET.CODE ║");
				taskReport.AppendFormat("\n╠══════════╬══════════╬════════════════════════════════════════════╩══════════╣");
			}
			// Key is padded to 55 to fill the context-key column.
			taskReport.AppendFormat(
				"\n║ {0:D8} ║ {1:D8} ║{2}║",
				context.TaskId,
				(previousTaskId==0 ? context.ScheduleId : previousTaskId),
				context.Key.PadRight(55));
			taskReport.AppendFormat("\n╠══════════╬══════════╬════════════════════════════════════════════╦══════════╣");
			taskReport.AppendFormat(
				"\n║ {0} ║ {1} ║ {2} ║ {3:X8} ║",
				context.StartedOn.ToString("HH:mm:ss"),
				context.StoppedOn.ToString("HH:mm:ss"),
				context.Caption.PadRight(42),
				context.ExitCode);
			// A nonzero exit code adds the error text, wrapped at 75 characters, below the row.
			if(context.ExitCode==0)
			{
				taskReport.AppendFormat("\n╚══════════╩══════════╩════════════════════════════════════════════╩══════════╝");
			}
			else
			{
				taskReport.AppendFormat("\n╟──────────╨──────────╨────────────────────────────────────────────╨──────────╢");
				taskReport.Append(
					SplitLine(
					"\n║ {0} ║", 
					context.Error.ToString(),
					75));
				taskReport.AppendFormat("\n╚═════════════════════════════════════════════════════════════════════════════╝");
			}

			return taskReport.ToString();
		}

		/// <summary>
		/// Sends a report about a specific task
		/// </summary>
		/// <param name="context">Task Context</param>
		internal void SendTaskReport(TaskContext context)
		{
			// bookmark feedback
			AddEntry(context,
				(context.ExitCode==int.MinValue ? SeverityLevels.Error : SeverityLevels.Verbose),
				string.Format("Task #{0} stopped with exit code {1}",context.Key,context.ExitCode),
				context.Error);

			// DAILY REPORT... Send e-mail
			if(ConfigurationManagement.Instance.SendDailyReport)
			{
				// Daily rows build up in memory until FlushReport sends and clears them.
				_dailyReport.Append(BuildTaskHeader(context,true));
			}

			if(ConfigurationManagement.Instance.SendTaskReport==SendTaskReportModes.Always
				|| (ConfigurationManagement.Instance.SendTaskReport==SendTaskReportModes.OnErrors
					&& context.ExitCode!=0))
			{
				StringBuilder messageText=new StringBuilder();

				// The loop follows PreviousContext back to the first task, so the mail covers the
				// whole chain, newest task first.
				for(TaskContext loop=context;loop!=null;loop=loop.PreviousContext)
				{
					messageText.AppendLine(GetTaskReport(loop));
				}

				// build client
				SmtpClient client=new SmtpClient(ConfigurationManagement.Instance.SmtpServer,ConfigurationManagement.Instance.SmtpPort);

				// build email subject
				string emailSubject=string.Format(
					"Autorun - Task report for {0} (Exit code: {1:X8})",
					context.Caption,
					context.ExitCode);

				try
				{
					// Send e-mail
					client.Send(ConfigurationManagement.Instance.MailFrom,ConfigurationManagement.Instance.MailTo,emailSubject,messageText.ToString());
				}
				catch(Exception e)
				{
					Instance.AddEntry(SeverityLevels.Error,"Error while sending email",String.Format("{0}\n\n\n\n\n{1}\n\n\n\n\n{2}",e.ToString(),emailSubject,messageText.ToString()));
				}
			}
		}

		/// <summary>
		/// Gets the task execution report
		/// </summary>
		/// <param name="context">Task context</param>
		/// <returns>The formatted execution report</returns>
		internal string GetTaskReport(TaskContext context)
		{
			// build a new string...
			StringBuilder taskReport=new StringBuilder();

			// print task caption
            taskReport.Append(BuildTaskHeader(context,false));

			// build log events report
			string query=string.Format("SELECT * FROM tblLog WHERE logKey={0} ORDER BY logDateTime",
				SqlConvert.SqlString(context.Key));

			// ExecuteDataTable can return null; this line then reads Rows without checking.
			DataTable data=ExecuteDataTable(query);

			// print only if there are rows
			if(data.Rows.Count!=0)
			{
				// print log entries
				taskReport.AppendFormat("\n╔══════════╦══════════╦═══════════════════════════════════════════════════════╗");
				taskReport.AppendFormat("\n║   TIME   ║   TYPE   ║ MESSAGE                                               ║");
				taskReport.AppendFormat("\n╠══════════╬══════════╬═══════════════════════════════════════════════════════╣");
			
				// iterate
				foreach(DataRow Row in data.Rows)
				{
					// The first line gets the time and severity columns, and wrapped lines leave
					// them blank; the inner "{0}" is kept as a placeholder for SplitLine.
					taskReport.Append(
						SplitLine(
						string.Format (
						"\n║ {0} ║ {1} ║ {2} ║", 
						((DateTime)Row["logDateTime"]).ToString("HH:mm:ss"),
						((SeverityLevels)int.Parse(Row["logSeverity"].ToString())).ToString().PadRight(8),
						"{0}"),
						"\n║          ║          ║ {0} ║",
						Row["logMessage"].ToString(),
						53));
				}

				// end execution report
				taskReport.AppendFormat("\n╚══════════╩══════════╩═══════════════════════════════════════════════════════╝");
			}


			// print task environment
			taskReport.AppendFormat("\n╔═════════════════════════════════════════════════════════════════════════════╗");
			taskReport.AppendFormat("\n║ CONFIGURATION                                                               ║");
			taskReport.AppendFormat("\n╠══════════╦══════════════════════════════════════════════════════════════════╣");
			taskReport.AppendFormat("\n║ CLASS    ║ {0} ║",context.ClassName.PadRight(64));
			taskReport.AppendFormat("\n║ ASSEMBLY ║ {0} ║",context.AssemblyName.PadRight(64));

			taskReport.Append(
				SplitLine(
				"\n║ TITLE    ║ {0} ║", 
				"\n║          ║ {0} ║",
				context.AssemblyPath,
				64));
			
			taskReport.AppendFormat("\n╠══════════╩════════════╦═════════════════════════════════════════════════════╣");

			// print task parameters
			foreach(DictionaryEntry item in context.Parameters)
			{
				taskReport.AppendFormat (
					"\n║ {0} ║ {1} ║",
					item.Key.ToString().PadRight(21),
					item.Value.ToString().PadRight(51));
			}

			taskReport.AppendFormat("\n╚═══════════════════════╩═════════════════════════════════════════════════════╝");

			// chained parameters
			if(context.ChainedParameters!=null)
			{
				taskReport.AppendFormat("\n╔═════════════════════════════════════════════════════════════════════════════╗");
				taskReport.AppendFormat("\n║ CHAINED PARAMETERS                                                          ║");
				taskReport.AppendFormat("\n╠═══════════════════════╦═════════════════════════════════════════════════════╣");

				// print task parameters
				foreach(DictionaryEntry item in context.ChainedParameters)
				{
					taskReport.AppendFormat (
						"\n║ {0} ║ {1} ║",
						item.Key.ToString().PadRight(21),
						item.Value.ToString().PadRight(51));
				}

				taskReport.AppendFormat("\n╚═══════════════════════╩═════════════════════════════════════════════════════╝");
			}

			return taskReport.ToString();
		}

		/// <summary>
		/// Uses the same template for the first line and for continuation lines.
		/// </summary>
		private string SplitLine(string line, string message, int length)
		{
			return SplitLine(line,line,message,length);
		}

		/// <summary>
		/// Splits each paragraph into chunks of exactly length characters, padding the last one;
		/// for example, 120 characters at length 53 give 53, 53, then 14 padded to 53. Empty lines
		/// produce no output.
		/// </summary>
		private string SplitLine(string line1, string line2, string message, int length)
		{
			bool first=false;

			StringBuilder result=new StringBuilder();

			foreach(string paragraph in message.Replace("\r","").Split('\n'))
			{
				string para;

				para=paragraph;
				while(para.Length!=0)
				{
					para=para.PadRight(length);

					// Only the first chunk of the whole message uses line1; every later chunk,
					// even in later paragraphs, uses line2.
					if(!first)
					{
						result.AppendFormat(line1,para.Substring(0,length));
					}
					else
					{
						result.AppendFormat(line2,para.Substring(0,length));
					}

					first=true;
					para=para.Substring(length);
				}
			}

			return result.ToString();
		}

		/// <summary>
		/// Flushes Daily Report
		/// </summary>
		public void FlushReport()
		{
			// check if new message should be sent
			if(_dailyReport!=null && _dailyReport.Length!=0)
			{
				string message;

				// build message
				message=string.Format(
					"{0}{1}{2}{3}{4}{5}",
					"\n╔══════════╦══════════╦═══════════════════════════════════════════════════════╗",
					"\n║  TASK #  ║ SCHED. # ║ CONTEXT KEY                                           ║",
					"\n╠══════════╬══════════╬════════════════════════════════════════════╦══════════╣",
					"\n║   FROM   ║    TO    ║ TASK                                       ║ RET.CODE ║",
					"\n╚══════════╩══════════╩════════════════════════════════════════════╩══════════╝",_dailyReport.ToString());

				// The subject uses today's date at the moment of sending.
				string emailSubject=string.Format(
					"Autorun - Daily report for {0}",
					DateTime.Now.ToString("dd/MM/yyyy"));

				// build client
				SmtpClient client=new SmtpClient(ConfigurationManagement.Instance.SmtpServer,ConfigurationManagement.Instance.SmtpPort);

				try
				{
					// Send e-mail
					client.Send(ConfigurationManagement.Instance.MailFrom,ConfigurationManagement.Instance.MailTo,emailSubject,message);
				}
				catch(Exception e)
				{
					Instance.AddEntry(SeverityLevels.Error,"Error while sending email",String.Format("{0}\n\n\n\n\n{1}\n\n\n\n\n{2}",e.ToString(),emailSubject,message));
				}
			}

			// reset report
			_dailyReport=new StringBuilder();
		}

		/// <summary>
		/// Clears log on database
		/// </summary>
		public void ClearLog()
		{
			// declare query
			string query="DELETE FROM tblLog";

			// execute
			ExecuteNonQuery(query);
		}

		/// <summary>
		/// Clears log on database according to specified severity level
		/// </summary>
		/// <param name="severityLevel">Severity level to be cleared</param>
		public void ClearLog(SeverityLevels severityLevel)
		{
			// declare query
			string query=string.Format("DELETE FROM tblLog WHERE logSeverity={0}",(int)severityLevel);

			// execute
			ExecuteNonQuery(query);
		}

		/// <summary>
		/// Gets a DataTable containing log entries
		/// </summary>
		public DataTable LogEntries
		{
			// The severity captions in the CASE must stay in step with the SeverityLevels values;
			// unknown values show '???'.
			get
			{
				// declare query
				string query=@"SELECT logId, fkschId, fktskId, (SELECT tskCaption FROM tblTask WHERE tskId=fktskId) AS tskCaption, logKey, logDateTime, logSeverity, CASE logSeverity WHEN 0 THEN 'Verbose' WHEN 1 THEN 'Information' WHEN 2 THEN 'Warning' WHEN 4 THEN 'Error' ELSE '???' END AS logSeverityCaption, logMessage, logData FROM tblLog ORDER BY logDateTime DESC, logKey";

				// execute
				DataTable dt=ExecuteDataTable(query);

				// return
				return dt;
			}
		}

		/// <summary>
		/// Gets the log entries count
		/// </summary>
		public int LogEntriesCount
		{
			// COUNT(*) returns an int in SQL Server, so unboxing to int holds.
			get
			{
				// declare query
				string query="SELECT COUNT(*) FROM tblLog";

				// execute
				int count = (int)ExecuteScalar(query);

				// return
				return count;
			}
		}

		void ExecuteNonQuery(string query)
		{
			SqlConnection cnn = new SqlConnection(Settings.Default.ConnectionString);

			try
			{
				cnn.Open();

				SqlCommand cmd = cnn.CreateCommand();

				cmd.CommandText = query;
				cmd.ExecuteNonQuery();

				cmd.Connection = null;
				cmd = null;
			}
			finally
			{
				cnn.Close();
			}
		}

		object ExecuteScalar(string query)
		{
			object o=null;

			SqlConnection cnn;
			SqlCommand cmd;

			cnn = new SqlConnection(Settings.Default.ConnectionString);

			try
			{
				cnn.Open();

				cmd = cnn.CreateCommand();

				cmd.CommandText = query;
				o=cmd.ExecuteScalar();

				cmd.Connection = null;
				cmd = null;
			}
			finally
			{
				cnn.Close();
			}

			return o;
		}

		DataTable ExecuteDataTable(string query)
		{
			SqlDataAdapter cnn = new SqlDataAdapter(query, Settings.Default.ConnectionString);

			DataSet Data = new DataSet();

			cnn.Fill(Data);

			if (Data.Tables.Count == 0) { return null; }
			else { return (Data.Tables[0]); }
		}
	}
	#endregion
}
