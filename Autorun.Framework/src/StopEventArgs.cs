using System;

namespace Autorun
{
	/// <summary>
	/// Class that specifies general stop event data
	/// </summary>
	public class StopEventArgs:EventArgs
	{
		/// <summary>
		/// Constructor - one and only!!
		/// </summary>
		/// <param name="exitCode">Exit code returned by the task</param>
		/// <param name="error">Exit exception</param>
		public StopEventArgs(int exitCode, Exception error)
		{
			// assign local vars, ready...
			_exitCode=exitCode;
			// Error may be null when a task exits without an exception.
			_error=error;
		}

		/// <summary>
		/// Private field. Exit code.
		/// </summary>
		int _exitCode;

		/// <summary>
		/// Public property, ExitCode returned by the Task. (read only)
		/// </summary>
		public int ExitCode { get { return _exitCode; } }

		/// <summary>
		/// Private field. Exit exception.
		/// </summary>
		Exception _error;		

		/// <summary>
		/// Public property. Task exit exception. (read only)
		/// </summary>
		public Exception Error { get { return _error; } }
	}
}
