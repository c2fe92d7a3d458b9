/*
 * Task run state flags; Finished (7) is PreProcess, Process and PostProcess combined.
 */
using System;

namespace Autorun
{
	[Flags()]
	public enum TaskStatuses
	{
		NotStarted = 0,
		PreProcess = 1,
		Process = 2,
		PostProcess = 4,
		Finished = 7,
		Stopped = 8,
		Cancelled = 16
	}
}
