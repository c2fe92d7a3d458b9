/*
 * Occurrence bit flags, first to fourth, plus Last at 128.
 */
using System;

namespace Autorun
{
	[Flags()]
	public enum ScheduleRunOnDayOccurences
	{
		None = 0,
		First = 1,
		Second = 2,
		Third = 4,
		Fourth = 8,
		Last = 128,
	}
}
