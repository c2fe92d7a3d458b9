/*
 * Severity flags ranked Verbose 0, Info 1, Warning 2 and Error 4.
 */
using System;

namespace Autorun
{
	[Flags()]
	public enum SeverityLevels
	{
		Verbose = 0,
		Info = 1,
		Warning = 2,
		Error = 4
	}
}
