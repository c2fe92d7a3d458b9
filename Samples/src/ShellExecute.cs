using System;
using System.Diagnostics;
using Autorun;

namespace Samples
{
	/// <summary>
	/// Execute a local application using ShellExecute()
	/// </summary>
	class ShellExecute: TaskBase
	{
		#region Constants
		private const	string	PARM_FILENAME	= "FileName";
		private const	string	PARM_ARGUMENTS	= "Arguments";
		private const	string	PARM_USERNAME	= "UserName";
		private const	string	PARM_PASSWORD	= "Password";
		private const	string	PARM_DOMAIN		= "Domain";
		#endregion

		#region Implementation of TaskBase abstract methods
		/// <summary>
		/// Defines the parameters needed by this Task
		/// </summary>
		protected override void InitializeParameterList()
		{
			// All parameters default to null; only FileName and Password are checked before
			// Process.
			Parameters.Add(PARM_FILENAME, null);
			Parameters.Add(PARM_ARGUMENTS, null);
			Parameters.Add(PARM_USERNAME, null);
			Parameters.Add(PARM_PASSWORD, null);
			Parameters.Add(PARM_DOMAIN, null);
		}


		/// <summary>
		/// Pre-Process any Machine statement required by this Task
		/// </summary>
		protected override void PreProcess()
		{
			// File.Exists returns false for a null or empty FileName as well, so a missing
			// parameter fails here too.
			if ( !System.IO.File.Exists(Parameters[PARM_FILENAME]) )
				throw new ArgumentException( String.Format("Application '{0}' has not been found", Parameters[PARM_FILENAME]) );
			
			// Secure String has the limitation that you can only append character (encrypted in memory)
			if ( null == Parameters[PARM_PASSWORD] )
				Parameters[PARM_PASSWORD] = "";
		}


		/// <summary>
		/// Do the Job
		/// </summary>
		protected override void Process()
		{
			ProcessStartInfo	processInfo;
			// The characters are copied one by one because a SecureString can only be built by
			// appending.
			System.Security.SecureString	password = new System.Security.SecureString();
			Process	myProcess ;

			// Security - Secure String usage
			foreach( char c in Parameters[PARM_PASSWORD] )
				password.AppendChar(c);

			// Security - Make it read-only to avoid any modification
			password.MakeReadOnly();

			// Create the Process Startup Information
			processInfo = new ProcessStartInfo(Parameters[PARM_FILENAME]);
			// Null Arguments, UserName or Domain are accepted; with a null UserName the process
			// starts under the current account.
			processInfo.Arguments = Parameters[PARM_ARGUMENTS];
			processInfo.UserName = Parameters[PARM_USERNAME];
			processInfo.Password = password;
			processInfo.Domain = Parameters[PARM_DOMAIN];
			// UseShellExecute must be false when UserName and Password are given, or Start throws.
			processInfo.UseShellExecute = false;

			// Start Process and Wait for Exit
			myProcess = System.Diagnostics.Process.Start(processInfo);
			// The task blocks until the child exits; its exit code is not read.
			myProcess.WaitForExit();
			myProcess.Dispose();
			password.Dispose();
		}


		/// <summary>
		/// Post-Process any Machine statement required by this Task
		/// </summary>
		protected override void PostProcess()
		{
		}
		#endregion
	}
}
