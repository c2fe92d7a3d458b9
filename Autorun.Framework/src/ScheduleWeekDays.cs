/*
 * Weekday bit flags; Week (127) sets all seven bits, and WorkWeek (31) sets Monday to Friday.
 */
using System;

namespace Autorun
{
	[Flags()]
	public enum ScheduleWeekDays
	{
		None = 0,
		Monday = 1,
		Tuesday = 2,
		Wednesday = 4,
		Thursday = 8,
		Friday = 16,
		Saturday = 32,
		Sunday = 64,
		Week = 127,
		WorkWeek = 31
	}
}
