/*
 * Schedule kinds as bit flags; zero means Inactive, the others combine.
 */
using System;

namespace Autorun
{
	[Flags()]
	public enum ScheduleTypes
	{
		Inactive = 0,
		Startup = 1,
		Shutdown = 2,
		Daily = 4,
		Weekly = 8,
		Monthly = 16
	}
}
