/*
 * When a task report is sent: never, only on errors, or always.
 */
using System;

namespace Autorun
{
	[Flags()]
	public enum SendTaskReportModes
	{
		Never = 0,
		OnErrors = 1,
		Always = 2
	}
}
