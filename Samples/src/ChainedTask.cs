/*
 * Reads one string parameter, ChainedParameter, which defaults to "UnchainedValue", and reports it
 * at each stage as a verbose notification. PreProcess checks the value and caches it in
 * _chainedParameter, so Process and PostProcess depend on PreProcess having run first. DebugTask
 * chains to this class and supplies a value for the parameter.
 */
using System;
using Autorun;

namespace Samples
{
    /// <summary>
    /// Used by the DebugTask to test Chaining capabilities
    /// </summary>
    [Serializable]
    public class ChainedTask : TaskBase
    {
        private const string CHAINED_PARAMETER = "ChainedParameter";

        private string _chainedParameter;

        protected override void InitializeParameterList()
        {
            // This default stays in effect unless the chaining caller passes its own value, as
            // DebugTask does.
            Parameters.Add(CHAINED_PARAMETER, "UnchainedValue");
        }

        protected override void PreProcess()
        {
            if( null != Parameters[CHAINED_PARAMETER] && 0 != Parameters[CHAINED_PARAMETER].Length )
                _chainedParameter = Parameters[CHAINED_PARAMETER];
            else
                throw new ArgumentNullException(string.Format("The parameter {0} cannot be empty", CHAINED_PARAMETER));

            Notify(SeverityLevels.Verbose, string.Format("Pre-processing ({0} := {1})", CHAINED_PARAMETER, _chainedParameter) );
        }

        protected override void Process()
        {
            Notify(SeverityLevels.Verbose, String.Format("Processing ({0} := {1})", CHAINED_PARAMETER, _chainedParameter) );
        }

        protected override void PostProcess()
        {
            Notify(SeverityLevels.Verbose, String.Format("Post-processing ({0} := {1})", CHAINED_PARAMETER, _chainedParameter));
        }
    }
}
