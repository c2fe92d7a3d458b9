/*
 * Event data for a notification: a severity level and a message, set once in the constructor and
 * readable only through properties.
 */
using System;

namespace Autorun
{
	public class NotifyEventArgs : EventArgs
	{
		#region private and protected attributes

		private SeverityLevels _severity;
		private string _message;

		#endregion

		#region contructors

		public NotifyEventArgs(SeverityLevels severity, string message)
		{
			_severity = severity;
			_message = message;
		}

		#endregion

		#region properties

		public SeverityLevels Severity
		{
			get { return _severity; }
		}

		public string Message
		{
			get { return _message; }
		}

		#endregion
	}
}
