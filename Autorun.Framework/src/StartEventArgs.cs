/*
 * Event data for a start event; it holds no values of its own.
 */
using System;

namespace Autorun
{
	public class StartEventArgs : EventArgs
	{
		#region constructors

		public StartEventArgs()
		{
		}

		#endregion
	}
}
