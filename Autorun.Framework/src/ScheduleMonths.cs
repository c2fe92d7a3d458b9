/*
 * Month bit flags, January to December, that combine into one set of months.
 */
using System;

namespace Autorun
{
	[Flags()]
	public enum ScheduleMonths
	{
		None = 0,
		Jan = 1,
		Feb = 2,
		Mar = 4,
		Apr = 8,
		May = 16,
		Jun = 32,
		Jul = 64,
		Aug = 128,
		Sep = 256,
		Oct = 512,
		Nov = 1024,
		Dec = 2048
	}
}
