/*
 * Service state as flags, where zero is Stopped and one is Running.
 */
using System;

namespace Autorun
{
	[Flags()]
	public enum ServiceStatuses
	{
		Stopped = 0,
		Running = 1
	}
}
