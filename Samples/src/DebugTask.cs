/*
 * Reports its DebugString parameter at each stage and then chains to ChainedTask once its own work
 * is done. PreProcess rejects a null or empty value, caches it, and adds Context.PlannedOn to its
 * message. Process and PostProcess reuse the cached string. PostProcess builds the parameters for
 * the chained task, including a SomeParameter entry that ChainedTask does not declare.
 */
using System;
using System.Collections.Specialized;
using Autorun;

namespace Samples
{
	/// <summary>
	/// Debug Task
	/// </summary>
	[Serializable]
	public class DebugTask : TaskBase
	{
		#region Constants
		private const string DEBUG_STRING = "DebugString";
		private const string CHAINED_PARAMETER = "ChainedParameter";
		#endregion

		#region Private Parameters
		private string _debugString;
		#endregion

		#region Parameter Initializer

		protected override void InitializeParameterList()
		{
			Parameters.Add(DEBUG_STRING, this.ToString());
		} 
		#endregion

		#region Stage Processing
		/// <summary>
		/// Called once, before the task is Processing.
		/// </summary>
		protected override void PreProcess()
		{
			if ( null != Parameters[DEBUG_STRING] && 0 != Parameters[DEBUG_STRING].Length )
				_debugString = Parameters[DEBUG_STRING];
			else
				throw new ArgumentNullException(String.Format("The parameter {0} cannot be empty", DEBUG_STRING) );

			string debugMessage = String.Format("Pre-Processing {1} planned on {2}", DateTime.Now, _debugString, Context.PlannedOn );
			this.Notify(SeverityLevels.Verbose, debugMessage);
		}
		
		/// <summary>
		/// Called once, during the Task Processing
		/// </summary>
		protected override void Process()
		{
			string debugMessage = String.Format("Processing {1}", DateTime.Now, _debugString);
			this.Notify(SeverityLevels.Verbose, debugMessage);
		}

		/// <summary>
		/// Called once, after the Task has finished Processing its Job.
		/// </summary>
		protected override void PostProcess()
		{
			string debugMessage = String.Format("Post-Processing {1}", DateTime.Now, _debugString);
			this.Notify(SeverityLevels.Verbose, debugMessage);

			StringDictionary parms = new StringDictionary();
			parms.Add(CHAINED_PARAMETER, "This value has been set");
			parms.Add("SomeParameter", "SomeValue");
			// The task is named by its assembly file and full type name. The key must equal
			// ChainedTask's own "ChainedParameter" string, or ChainedTask keeps its default value.
			this.ChainTask("samples.dll", "Samples.ChainedTask", parms);
		}
		#endregion
	}
}
